namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Входной параметр SsoGuids
    /// </summary>
    public class GetObjectsBySsoRequestDto
    {
        /// <summary>
        /// Ид конфигурации  объекта в виде строки GUID.
        /// </summary>
        public List<string> SsoGuids { get; set; } = [];
    }
}
