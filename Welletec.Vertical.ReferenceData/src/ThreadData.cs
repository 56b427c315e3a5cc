using System.Collections.Generic;
using System.IO;
using Welletec.Vertical.ReferenceData.DataTransferObjects;
using Welletec.Vertical.ReferenceData.Enums;
using System.Linq;
using System.Text.Json;

namespace Welletec.Vertical.ReferenceData
{
    /// <summary>
    /// Класс хранения информации о всех резьбах, о допуках
    /// </summary>
    public class ThreadData
    {
        /// <summary>
        /// Loads all five tables eagerly, so constructing this class reads five files; any read or
        /// parse error surfaces from this constructor.
        /// </summary>
        internal ThreadData()
        {
            // The tables are independent of each other, so the order of these loads does not
            // matter.
            Threads = GetThreadsData();
            ThreadDeviations = GetThreadDeviationsData();
            EngagementLengths = GetEngagementLengthsData();
            Tolerances = GetThreadTolerancesData();
            ToleranceMasks = GetThreadToleranceMasksData();
        }

        /// <summary>
        /// Все стандартные резьбы ISO
        /// </summary>
        public IReadOnlyList<Thread> Threads { get; }

        /// <summary>
        /// Все возможные варианты предельных отклонений диаметров резьб
        /// </summary>
        public IReadOnlyList<ThreadDeviation> ThreadDeviations { get; }

        /// <summary>
        /// Все возможные варианты длин свинчивания резьб
        /// </summary>
        public IReadOnlyList<ThreadEngagementLength> EngagementLengths { get; }

        /// <summary>
        /// Все возможные варианты допусков резьб
        /// </summary>
        public IReadOnlyList<ThreadTolerance> Tolerances { get; }

        /// <summary>
        /// Маски допусков резьб
        /// </summary>
        public IReadOnlyList<ThreadToleranceMask> ToleranceMasks { get; }

        #region DTO

        /// <summary>
        /// Преобразует тип к объекту DTO
        /// </summary>
        /// <returns>Сформированный объект DTO</returns>
        public ThreadDataDto ToDto() => new ThreadDataDto
        {
            Threads = new List<ThreadDto>(Threads.Select(item => item.ToDto())),
            ThreadDeviations = new List<ThreadDeviationDto>(ThreadDeviations.Select(item => item.ToDto())),
            EngagementLengths = new List<ThreadEngagementLengthDto>(EngagementLengths.Select(item => item.ToDto())),
            Tolerances = new List<ThreadToleranceDto>(Tolerances.Select(item => item.ToDto())),
            ToleranceMasks = new List<ThreadToleranceMaskDto>(ToleranceMasks.Select(item => item.ToDto())),
        };

        #endregion

        #region Загрузка данных

        /// <summary>
        /// Загружает стандартные резьбы ISO
        /// </summary>
        /// <returns>Стандартные резьбы ISO</returns>
        private static IReadOnlyList<Thread> GetThreadsData()
        {
            using FileStream fs = new FileStream("DataFiles/Threads.json", FileMode.Open, FileAccess.Read);
            // The path is relative to the current working directory, not the assembly folder.
            // The file is opened for reading only. The ?? fallback covers a file
            // whose whole content is the JSON literal null.
            return (JsonSerializer.Deserialize<ReferenceDataTemplate<ThreadDto>>(fs) ?? new ReferenceDataTemplate<ThreadDto>()).Items
                .Select(x => new Thread(x))
                .ToList();
        }

        /// <summary>
        /// Загружает все возможные варианты предельных отклонений диаметров резьб
        /// </summary>
        /// <returns>Возможные варианты предельных отклонений диаметров резьб</returns>
        private static IReadOnlyList<ThreadDeviation> GetThreadDeviationsData()
        {
            using FileStream fs = new FileStream("DataFiles/ThreadDeviations.json", FileMode.Open, FileAccess.Read);
            // Same loading pattern as the threads table. Rows are converted one to one, so file
            // order is kept.
            return (JsonSerializer.Deserialize<ReferenceDataTemplate<ThreadDeviationDto>>(fs) ?? new ReferenceDataTemplate<ThreadDeviationDto>()).Items
                .Select(x => new ThreadDeviation(x))
                .ToList();
        }

        /// <summary>
        /// Загружает все возможные варианты длин свинчивания резьб
        /// </summary>
        /// <returns>Все возможные варианты длин свинчивания резьб</returns>
        private static IReadOnlyList<ThreadEngagementLength> GetEngagementLengthsData()
        {
            using FileStream fs = new FileStream("DataFiles/ThreadEngagementLengths.json", FileMode.Open, FileAccess.Read);
            // Same loading pattern. Each row keeps its pitch and diameter range as they are stored
            // in the file.
            return (JsonSerializer.Deserialize<ReferenceDataTemplate<ThreadEngagementLengthDto>>(fs) ?? new ReferenceDataTemplate<ThreadEngagementLengthDto>()).Items
                .Select(x => new ThreadEngagementLength(x))
                .ToList();
        }

        /// <summary>
        /// Загружает все возможные варианты допусков резьб
        /// </summary>
        /// <returns>Все возможные варианты допусков резьб</returns>
        private static IReadOnlyList<ThreadTolerance> GetThreadTolerancesData()
        {
            using FileStream fs = new FileStream("DataFiles/ThreadTolerances.json", FileMode.Open, FileAccess.Read);
            // Same loading pattern. The nullable diameter bounds and default flag stay null when
            // the file omits them.
            return (JsonSerializer.Deserialize<ReferenceDataTemplate<ThreadToleranceDto>>(fs) ?? new ReferenceDataTemplate<ThreadToleranceDto>()).Items
                .Select(x => new ThreadTolerance(x))
                .ToList();
        }

        /// <summary>
        /// Загружает все маски допусков резьб
        /// </summary>
        /// <returns>Все маски допусков резьб</returns>
        private static IReadOnlyList<ThreadToleranceMask> GetThreadToleranceMasksData()
        {
            using FileStream fs = new FileStream("DataFiles/ThreadToleranceMasks.json", FileMode.Open, FileAccess.Read);
            // Same loading pattern, applied to the tolerance mask table.
            return (JsonSerializer.Deserialize<ReferenceDataTemplate<ThreadToleranceMaskDto>>(fs) ?? new ReferenceDataTemplate<ThreadToleranceMaskDto>()).Items
                .Select(x => new ThreadToleranceMask(x))
                .ToList();
        }

        #endregion
    }
}
