using Welletec.Vertical.Core.DataModels;

using System.Collections.Generic;

namespace Welletec.Vertical.Core
{
    /// <summary>
    /// Представляет интерфейс взаимодействия с параметрами пакета документов.
    /// </summary>
    public interface ITechDocumentsPackageParameters
    {
        /// <summary>
        /// Позволяет оформлять пакет документации в автоматическом режиме и сохранять изменения в БД.
        /// </summary>
        bool GeneratePackage { get; }

        /// <summary>
        /// Позволяет формировать пакет документации из операционных документов.
        /// </summary>
        bool CombineOperationalDocuments { get; }

        /// <summary>
        /// Получает значение, определяющее, будет ли использовано сквозная нумерация объектов технического процесса в табличной части ведомости(ей) оснастки и операций.
        /// </summary>
        bool UseEndToEndNumbering { get; }

        /// <summary>
        /// Получает начальный номер сквозной нумерации.
        /// </summary>
        int EndToEndNumberingStart { get; }

        /// <summary>
        /// The remaining members have no descriptions; their meaning follows only from their names
        /// and from how the transfer representation uses them.
        /// </summary>
        bool FillChangesBlocks { get; }

        bool CreateEndToEndDocument { get; }

        bool RenumberEndToEndDocument { get; }

        /// <summary>
        /// A sequence of template links, which may be enumerated lazily; repeated enumeration may
        /// repeat work.
        /// </summary>
        IEnumerable<ITechReportTemplateLink> Templates { get; }

        bool IncludeBaseOperationsContent { get; }

        /// <summary>
        /// Преобразует параметры пакета документации в их представление, используемое для передачи данных.
        /// </summary>
        /// <returns>Представление переносимых данных о параметрах пакета документации.</returns>
        TechDocumentsPackageParametersDto ToDto();
    }
}
