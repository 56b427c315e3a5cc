namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Содержит константы составных значений, используемых ВЕРТИКАЛЬ 2021.
    /// </summary>
    public static class CustomDataConstants
    {
        /// <summary>
        /// Представляет идентификатор составного значения для хранения количества сегментов версии.
        /// </summary>
        public const string VERSION_SEGMENTS_QUANTITY_CUSTOMDATA_ID = "{9e9542a7-44ca-4237-8a98-38d2c655b240}";
    }
}
