/*
 * Serialized as a JSON object whose string keys map to unsigned integer values.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Vertical.Core.DataModels
{
    public class TechPermissionsSetDto : Dictionary<string, uint>
    {
    }
}
