using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Applications.Configurator.Actions
{
	/// <summary>
	/// Действие конфигуратора, выбираемое ключом --action.
	/// </summary>
	internal interface IAction
	{
		/// <summary>
		/// Выполняет действие.
		/// </summary>
		/// <param name="cancellationToken">Токен отмены.</param>
		Task Run(CancellationToken cancellationToken);
	}
}
