using System;
using Welletec.Vertical.Core;

namespace Welletec.Vertical.Reports.Builder
{
    /// <summary>
    /// Holds everything one package build reads. Repository is taken from Technology each time it
    /// is read.
    /// </summary>
    public class ReportBuilderContext
    {
        /// <summary>
        /// Technology and parameters are required. All other properties are optional and are set
        /// after construction.
        /// </summary>
        public ReportBuilderContext(ITechObject technology, ITechDocumentsPackageParameters parameters)
        {
            if (technology is null) throw new ArgumentNullException(nameof(technology));

            Technology = technology;
            Parameters = parameters ?? throw new ArgumentNullException(nameof(parameters));
        }

        /// <summary>
        /// Комплект документации.
        /// </summary>
        public ITechObject? DocumentsPackage { get; set; }

        /// <summary>
        /// Объект, для которого создаётся комплект.
        /// </summary>
        public ITechObject? MainObject { get; set; }

        /// <summary>
        /// Параметры генерации комплекта.
        /// </summary>
        public ITechDocumentsPackageParameters Parameters { get; }

        public IPresentationModel? PresentationModel { get; set; }

        /// <summary>
        /// Репозиторий.
        /// </summary>
        public ITechDataRepository Repository => Technology?.Repository!;

        /// <summary>
        /// Технологический объект.
        /// </summary>
        public ITechObject Technology { get; }

        /// <summary>
        /// Путь к временному каталогу, куда можно записывать файлы
        /// </summary>
        public string? TemporaryPath { get; set; }
    }
}
