using Welletec.Vertical.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Vertical.Web.Server.Client
{
    /// <summary>
    /// Контроллер, предоставляющий методы для работы с сессиями пользователей.
    /// </summary>
    /// <param name="repository"><c>DI</c> репозитория <see cref="ITechDataRepository" />.</param>
    [Route("/api/client/session")]
    [ApiController]
    [Authorize]
    public class SessionController(Core.ITechDataRepository repository) : ControllerBase
    {
        /// <summary>
        /// Stored from the primary-constructor parameter, which ASP.NET Core fills from the DI
        /// container for each request.
        /// </summary>
        private readonly Core.ITechDataRepository _Repository = repository;

        /// <summary>
        /// Получить настройку набора вариантов.
        /// </summary>
        /// <param name="cancellationToken">Токен для отслеживания запросов на отмену операции.</param>
        /// <returns>Цель - в настройке заполнено поле <see cref="ObjectsConfigurationDto.IsUseCurrentConfig" />.</returns>
        [HttpPost("get-use-groups-changing-variants")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        public async Task<ActionResult<ObjectsConfigurationDto>> GetObjectsConfig(CancellationToken cancellationToken)
        {
            // A read served over POST. Every endpoint in this controller requires an authenticated
            // caller because of [Authorize] on the class.
            bool useCurrentConfig = await _Repository.ObjectsConfigurations.GetUseCurrentConfiguration(cancellationToken);

            // The flag is wrapped in a DTO so the client always gets a JSON object, never a bare
            // boolean.
            return Ok(new ObjectsConfigurationDto
            {
                IsUseCurrentConfig = useCurrentConfig,
            });
        }

        /// <summary>
        /// Сохранить настройку набора вариантов.
        /// </summary>
        /// <param name="configuration">Настройка набора вариантов.</param>
        /// <param name="cancellationToken">Токен для отслеживания запросов на отмену операции.</param>
        [HttpPost("set-use-groups-changing-variants")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        public async Task<ActionResult> SetObjectsConfig([FromBody] ObjectsConfigurationDto configuration, CancellationToken cancellationToken)
        {
            // With [ApiController], a missing or unparsable body is answered with 400 before this
            // runs, so configuration is not null here.
            await _Repository.ObjectsConfigurations.SetUseCurrentConfiguration(configuration.IsUseCurrentConfig, cancellationToken);
            // Success returns 200 with an empty body.
            return Ok();
        }
    }
}
