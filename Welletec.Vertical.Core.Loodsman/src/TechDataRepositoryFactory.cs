/*
 * Open hands the two clients, model, context and user to a new TechDataRepository on each call and
 * returns it only as ITechDataRepository.
 */
using Welletec.Vertical.Loodsman;
using Welletec.Vertical.Polynom;

namespace Welletec.Vertical.Core.Loodsman
{
    public static class TechDataRepositoryFactory
    {
        public static ITechDataRepository Open(LoodsmanClient client, PolynomClient polynomClient, ITechModel model, TechDataContextDto context, TechUserInfoDto user)
        {
            return new TechDataRepository(client, polynomClient, model, context, user);
        }
    }
}
