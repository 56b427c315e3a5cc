/*
 * Exposes POST endpoints over the repository's dynamic-links service: the full set of update
 * rules, the parameters of one rule by id, and the dynamic status of an object named by type and
 * key attribute. Each endpoint awaits the service call and maps the result to transfer objects
 * with ToDto.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Vertical.Core;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Welletec.Vertical.Web.Server
{
    /// <summary>
    /// Контроллер работы с динамическими связями.
    /// </summary>
    [Route("/api/dynamic-structure")]
    [ApiController]
    [Authorize]
    internal class DynamicStructureController : ControllerBase
    {

        /// <summary>
        /// Доступ к техническим данным.
        /// </summary>
        private readonly ITechDataRepository _Repository;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public DynamicStructureController(ITechDataRepository repository)
        {
            // The repository is stored as given and used by every endpoint.
            _Repository = repository;
        }

        /// <summary>
        /// Получить полные правила обновления динамических связей.
        /// </summary>
        [HttpPost("rules/get-all")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        public async Task<ActionResult<TechDataDynamicModeRulesDto>> GetRules(CancellationToken cancellationToken)
        {
            // The rules are returned whole, mapped by a single ToDto call on the collection.
            var rules = await _Repository.ObjectsDynamicLinks.GetRules(cancellationToken);
            return Ok(rules.ToDto());
        }

        /// <summary>
        /// Получить параметры правила.
        /// </summary>
        [HttpPost("rules/{id:int}/get-all-parameters")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        public async Task<ActionResult<System.Collections.Generic.IReadOnlyList<TechDataDynamicModeRuleParameterDto>>> GetRuleParameters([FromRoute] int id, CancellationToken cancellationToken)
        {
            // Each parameter is mapped separately and materialized into a list before
            // serialization. The route id is passed straight to the service.
            var parameters = await _Repository.ObjectsDynamicLinks.GetRuleParameters(id, cancellationToken);
            return Ok(parameters.Select((p) => p.ToDto()).ToList());
        }

        /// <summary>
        /// Получить состояние динамических связей заданного объекта.
        /// </summary>
        [HttpPost("objects/get-object-dynamic-status")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        public async Task<ActionResult<TechObjectDynamicStatusDto>> GetObjectDynamicStatus([FromBody] GetObjectDynamicStatusRequestDto request, CancellationToken cancellationToken)
        {
            // When the dynamic mode settings are empty, an empty status object is returned with
            // 200 and the dynamic-links service is not queried.
            if (_Repository.Context.DynamicModeSettings.IsEmpty)
                return Ok(new TechObjectDynamicStatusDto());

            // The object is identified by the type name and key attribute from the request body
            // rather than by a numeric id.
            var status = await _Repository.ObjectsDynamicLinks.GetObjectDynamicStatus(request.TypeName, request.KeyAttributeName, cancellationToken);
            return Ok(status.ToDto());
        }

    }
}
