/*
 * Serves GET /api/description, which reports the server identifier, the file version of the
 * executing assembly, the product id, and the common server's remote address from the injected
 * configuration.
 */
using System;
using System.Net.Mime;
using System.Reflection;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

using Welletec.Vertical.Web.Server.Configuration;

namespace Welletec.Vertical.Web.Server
{
    [Route("/api")]
    [ApiController]
    internal class RootController : ControllerBase
    {
        private readonly IServerConfig _ServerConfig;

        public RootController(IServerConfig serverConfig)
        {
            _ServerConfig = serverConfig;
        }

        [HttpGet("description")]
        [Produces(MediaTypeNames.Application.Json)]
        [ProducesResponseType(StatusCodes.Status200OK)]
        public ActionResult<ServerDescriptionExDto> GetDescription()
        {
            var result = new ServerDescriptionExDto();

            result.Identifier = _ServerConfig.Identifier;
            // When the assembly has no AssemblyFileVersionAttribute, the version is an empty
            // string rather than null.
            result.Version = Assembly.GetExecutingAssembly().GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version ?? String.Empty;
            result.ProductId = Globals.VerticalId;
            result.CommonServerAddress = _ServerConfig.CommonServer.RemoteAddress;

            return Ok(result);
        }
    }
}
