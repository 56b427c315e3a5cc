/*
 * Lists the two kinds of technology list a request may select.
 */
namespace Welletec.Vertical.Web;

public enum GetTechnologiesRequestType
{
    InWork,
    CollectiveDevelopment,
}
