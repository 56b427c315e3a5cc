using System;
using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core.IO
{
    /// <summary>
    /// Чтение и запись данных модели.
    /// </summary>
    /// <typeparam name="T">Тип репозитория.</typeparam>
    internal abstract class DataReaderWriter<T> : IDisposable where T : class
    {
        #region Поля

        /// <summary>
        /// Репозиторий для записи данных.
        /// </summary>
        private readonly T _Repository;

        /// <summary>
        /// Признак запущенного процесса высвобождения неуправляемых ресурсов.
        /// </summary>
        private bool _IsDisposed;

        #endregion Поля

        #region Конструкторы

        /// <summary>
        /// Конструктор чтения и записи данных модели.
        /// </summary>
        /// <param name="repository">Репозиторий для записи данных.</param>
        protected DataReaderWriter(T repository)
        {
            // A null repository is rejected at once, so Repository is never null in derived
            // classes.
            _Repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        /// <summary>
        /// Деструктор чтения и записи данных модели.
        /// </summary>
        ~DataReaderWriter()
        {
            // From the finalizer the repository is not disposed, because it may already have been
            // finalized itself.
            Dispose(false);
        }

        #endregion Конструкторы

        #region Свойства

        /// <summary>
        /// Признак запущенного процесса высвобождения неуправляемых ресурсов.
        /// </summary>
        protected bool IsDisposed => _IsDisposed;

        /// <summary>
        /// Репозиторий для записи данных.
        /// </summary>
        protected T Repository => _Repository;

        #endregion Свойства

        #region Методы

        /// <summary>
        /// Прочитать данные из репозитория и создать модель.
        /// </summary>
        /// <returns>Модель данных Техно.</returns>
        public abstract TechModelDto ReadModel();

        /// <summary>
        /// Прочитать данные о версии модели из репозитория.
        /// </summary>
        /// <returns>Информация о версии Техно.</returns>
        public abstract TechVersionInfo ReadModelVersion();

        /// <summary>
        /// Записать данные в репозиторий.
        /// </summary>
        /// <param name="model">Модель данных Техно.</param>
        public abstract void WriteModel(TechModelDto model);

        /// <summary>
        /// Высвобождение неуправляемых ресурсов.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Dispose is an explicit interface implementation, so callers must go through
            // IDisposable, for example with a using statement.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Высвобождение неуправляемых ресурсов.
        /// </summary>
        /// <param name="disposing">Признак вызова из деструктора или из метода Dispose.</param>
        private void Dispose(bool disposing)
        {
            // The guard means a repeated Dispose call does not dispose the repository a second
            // time.
            if (!_IsDisposed)
            {
                if (disposing)
                {
                    // The repository is disposed only if it implements IDisposable; otherwise
                    // disposing this object only sets the flag.
                    if (_Repository is IDisposable disposableRepository)
                        disposableRepository.Dispose();
                }
            }
            _IsDisposed = true;
        }

        #endregion Методы
    }
}
