using System;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Loodsman
{ 
    /// <summary>
    /// Client for the "Effectivity" routes. Here the token overload sometimes comes before the
    /// overload without one.
    /// </summary>
    public class LoodsmanEffectivityClient : LoodsmanClientBase
    {
        /// <summary>
        /// The base address is baseUrl with "Effectivity" joined on.
        /// </summary>
        public LoodsmanEffectivityClient(string baseUrl, HttpClient httpClient) : base(UrlHelpers.Concat(baseUrl, "Effectivity"), httpClient)
        {
        }

        /// <summary>
        /// Получение объектов, связанных динамически определяемыми связями.
        /// </summary>
        /// <remarks>
        /// Пример вызова: http://localhost/tpdm/_requestproc.asp?METHOD=GetDynamicLinkedObjects&OBJ_ID=3633&LINK_TYPE_ID=1&DIRECTION=1&ON_DATE=0
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.ICollection<GetDynamicLinkedObjectsOutputDto>> GetDynamicLinkedObjectsAsync(GetDynamicLinkedObjectsInputDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return GetDynamicLinkedObjectsAsync(body, CancellationToken.None);
        }
        
        /// <summary>
        /// Получение объектов, связанных динамически определяемыми связями.
        /// </summary>
        /// <remarks>
        /// Пример вызова: http://localhost/tpdm/_requestproc.asp?METHOD=GetDynamicLinkedObjects&OBJ_ID=3633&LINK_TYPE_ID=1&DIRECTION=1&ON_DATE=0
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Collections.Generic.ICollection<GetDynamicLinkedObjectsOutputDto>> GetDynamicLinkedObjectsAsync(GetDynamicLinkedObjectsInputDto body, CancellationToken cancellationToken)
        {
            // The input goes in a POST JSON body; the URL holds only the route.
            return await HttpPostAsync<System.Collections.Generic.ICollection<GetDynamicLinkedObjectsOutputDto>>(UrlHelpers.Concat(BaseUrl, "get-dynamic-linked-objects"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Sends a GET with no parameters that lists all effectivities.
        /// </summary>
        public async Task<System.Collections.Generic.ICollection<GetEffsOutputDto>> GetEffsAsync(System.Threading.CancellationToken cancellationToken)
        {
            // The URL has no query string and no trailing '?'.
            return await HttpGetAsync<System.Collections.Generic.ICollection<GetEffsOutputDto>>(UrlHelpers.Concat(BaseUrl, "get-effs"), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Получение всех доступных эффективностей.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=GetEffs
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.ICollection<GetEffsOutputDto>> GetEffsAsync() 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return GetEffsAsync(CancellationToken.None);
        }

        /// <summary>
        /// The id is optional. When effTypeId is null, the URL still ends in '?' but carries no
        /// parameter.
        /// </summary>
        public async Task<System.Collections.Generic.ICollection<GetEffTypeAttributesOutputDto>> GetEffTypeAttributesAsync(System.Nullable<int> effTypeId, System.Threading.CancellationToken cancellationToken)
        {
            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-eff-type-attributes?"));
            // Leaving the key out, rather than sending an empty value, lets the server use its own
            // default. For example, null gives "get-eff-type-attributes?" and 4 gives
            // "get-eff-type-attributes?effTypeId=4".
            if (effTypeId != null)
            {
                urlBuilder_.Append(Uri.EscapeDataString("effTypeId") + "=").Append(Uri.EscapeDataString(ConvertToString(effTypeId, CultureInfo.InvariantCulture))); 
            }

            return await HttpGetAsync<System.Collections.Generic.ICollection<GetEffTypeAttributesOutputDto>>(urlBuilder_.ToString(), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Получение атрибутов типа эффективности.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=GetEffTypeAttributes
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.ICollection<GetEffTypeAttributesOutputDto>> GetEffTypeAttributesAsync(System.Nullable<int> effTypeId) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return GetEffTypeAttributesAsync(effTypeId, CancellationToken.None);
        }

        /// <summary>
        /// Получение всех правил эффективности.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=GetEffRules
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.ICollection<GetEffRulesOutputDto>> GetEffRulesAsync() 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return GetEffRulesAsync(CancellationToken.None);
        }

        /// <summary>
        /// Получение всех правил эффективности.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=GetEffRules
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Collections.Generic.ICollection<GetEffRulesOutputDto>> GetEffRulesAsync(System.Threading.CancellationToken cancellationToken)
        {
            // Sends a GET with no parameters.
            return await HttpGetAsync<System.Collections.Generic.ICollection<GetEffRulesOutputDto>>(UrlHelpers.Concat(BaseUrl, "get-eff-rules"), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// The rule id is optional. When it is null, the request ends in "get-rule-params?" with no
        /// key.
        /// </summary>
        public async Task<System.Collections.Generic.ICollection<GetRuleParamsOutputDto>> GetRuleParamsAsync(System.Nullable<int> ruleId, System.Threading.CancellationToken cancellationToken)
        {
            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-rule-params?"));
            // For example, ruleId 11 gives "get-rule-params?ruleId=11".
            if (ruleId != null)
            {
                urlBuilder_.Append(Uri.EscapeDataString("ruleId") + "=").Append(Uri.EscapeDataString(ConvertToString(ruleId, CultureInfo.InvariantCulture))); 
            }

            return await HttpGetAsync<System.Collections.Generic.ICollection<GetRuleParamsOutputDto>>(urlBuilder_.ToString(), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Получение параметров правила эффективности.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=GetRuleParams&RULE_ID=11
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.ICollection<GetRuleParamsOutputDto>> GetRuleParamsAsync(System.Nullable<int> ruleId) 
        {
            return GetRuleParamsAsync(ruleId, CancellationToken.None);
        }

        /// <summary>
        /// Проверка объектов на соответствие эффективностям.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=CheckObjectByEffRule&RULE_COMPONENT_ID=0
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Collections.Generic.ICollection<CheckObjectByEffRuleOutputDto>> CheckObjectByEffRuleAsync(CheckObjectByEffRuleInputDto body, System.Threading.CancellationToken cancellationToken)
        {
            // The objects to check go in the POST body. The result is one row per check.
            return await HttpPostAsync<System.Collections.Generic.ICollection<CheckObjectByEffRuleOutputDto>>(UrlHelpers.Concat(BaseUrl, "check-object-by-eff-rule"), body, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Проверка объектов на соответствие эффективностям.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=CheckObjectByEffRule&RULE_COMPONENT_ID=0
        /// </remarks>
        /// <param name="body">An object representing the JSON input will be converted to serialized json, and used as body of POST call.</param>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.ICollection<CheckObjectByEffRuleOutputDto>> CheckObjectByEffRuleAsync(CheckObjectByEffRuleInputDto body) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return CheckObjectByEffRuleAsync(body, CancellationToken.None);
        }

        /// <summary>
        /// Получение компонентов правила эффективности.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=GetRuleComponents&RULE_ID=11
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.ICollection<GetRuleComponentsOutputDto>> GetRuleComponentsAsync(int ruleId) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return GetRuleComponentsAsync(ruleId, CancellationToken.None);
        }

        /// <summary>
        /// Получение компонентов правила эффективности.
        /// </summary>
        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=GetRuleComponents&RULE_ID=11
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Collections.Generic.ICollection<GetRuleComponentsOutputDto>> GetRuleComponentsAsync(int ruleId, System.Threading.CancellationToken cancellationToken)
        {
            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-rule-components?"));
            // ruleId is a plain int, not nullable, so the key is always sent.
            urlBuilder_.Append(Uri.EscapeDataString("ruleId") + "=").Append(Uri.EscapeDataString(ConvertToString(ruleId, CultureInfo.InvariantCulture)));

            return await HttpGetAsync<System.Collections.Generic.ICollection<GetRuleComponentsOutputDto>>(urlBuilder_.ToString(), cancellationToken).ConfigureAwait(false);
        }

        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=GetRuleComponentParams&RULE_COMPONENT_ID=0
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public Task<System.Collections.Generic.ICollection<GetRuleComponentParamsOutputDto>> GetRuleComponentParamsAsync(int componentId) 
        {
            // This overload cannot be cancelled, because it passes CancellationToken.None.
            return GetRuleComponentParamsAsync(componentId, CancellationToken.None);
        }

        /// <remarks>
        /// Пример вызова: 
        /// http://localhost/tpdm/_requestproc.asp?METHOD=GetRuleComponentParams&RULE_COMPONENT_ID=0
        /// </remarks>
        /// <returns>OK</returns>
        /// <exception cref="LoodsmanException">A server side error occurred.</exception>
        public async Task<System.Collections.Generic.ICollection<GetRuleComponentParamsOutputDto>> GetRuleComponentParamsAsync(int componentId, System.Threading.CancellationToken cancellationToken)
        {
            StringBuilder urlBuilder_ = new StringBuilder();
            urlBuilder_.Append(UrlHelpers.Concat(BaseUrl, "get-rule-component-params?"));
            // The query key is "ruleComponentId", while the parameter is named componentId. The
            // key must stay as the server expects.
            urlBuilder_.Append(Uri.EscapeDataString("ruleComponentId") + "=").Append(Uri.EscapeDataString(ConvertToString(componentId, CultureInfo.InvariantCulture)));

            return await HttpGetAsync<System.Collections.Generic.ICollection<GetRuleComponentParamsOutputDto>>(urlBuilder_.ToString(), cancellationToken).ConfigureAwait(false);
        }
    }
}
