/*
 * Unlike the other DTOs, these properties carry no JsonPropertyName attributes.
 */
namespace Welletec.Vertical.Loodsman
{
    public class GetTypeTypesInputDto
    {
        public int TypeId { get; set; }
        public bool IsDoc { get; set; } = false;
        public string LinkName { get; set; } = string.Empty;
    }
}
