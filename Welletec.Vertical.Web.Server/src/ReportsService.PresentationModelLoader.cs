/*
 * Turns a presentation model description stored in the web-application profile into objects the
 * report builder can consume. GetPresentationModel reads the profile node at the database name and
 * then PresentationModels, picks the child named after the model, and parses its Items string
 * parameter as JSON into item DTOs. PresentationModel and PresentationModelItem copy those DTOs
 * into a tree of any depth. They expose it to the builder interfaces as read-only sequences while
 * keeping concrete lists for local code.
 */
using Welletec.Common.Web;
using Welletec.Common.Web.Profiles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Vertical.Web.Server
{
    internal class PresentationModel : Welletec.Vertical.Reports.Builder.IPresentationModel
    {
        public PresentationModel(PresentationModelDto dto)
        {
            if (dto == null)
                throw new ArgumentNullException(nameof(dto));

            Name = dto.Name;
            Items = dto.Items.Select(itemDto => new PresentationModelItem(itemDto)).ToList();
        }

        public PresentationModel(string name, IEnumerable<PresentationModelItemDto> itemDtos)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));

            if (itemDtos == null)
                throw new ArgumentNullException(nameof(itemDtos));

            Name = name;
            Items = itemDtos.Select(itemDto => new PresentationModelItem(itemDto)).ToList();
        }

        public string Name { get; }
        public List<PresentationModelItem> Items { get; }

        /// <summary>
        /// The explicit implementations hand the builder the same lists, typed as IEnumerable so
        /// the builder sees them as plain sequences.
        /// </summary>
        string Welletec.Vertical.Reports.Builder.IPresentationModel.Name => Name;
        IEnumerable<Welletec.Vertical.Reports.Builder.IPresentationModelItem> Welletec.Vertical.Reports.Builder.IPresentationModel.Items => Items;
    }

    internal class PresentationModelItem : Welletec.Vertical.Reports.Builder.IPresentationModelItem
    {
        public PresentationModelItem(PresentationModelItemDto dto)
        {
            if (dto == null)
                throw new ArgumentNullException(nameof(dto));

            Filter = dto.Filter;
            // Recursion converts each nested DTO the same way, so the item tree keeps the depth of
            // the JSON.
            Items = dto.Items.Select(itemDto => new PresentationModelItem(itemDto)).ToList();
        }

        public string Filter { get; }
        public List<PresentationModelItem> Items { get; }

        string Welletec.Vertical.Reports.Builder.IPresentationModelItem.Filter => Filter;
        IEnumerable<Welletec.Vertical.Reports.Builder.IPresentationModelItem> Welletec.Vertical.Reports.Builder.IPresentationModelItem.Items => Items;
    }

    internal static class PresentationModelLoader
    {
        /// <summary>
        /// Загружает описание модели представления из профиля веб-приложения.
        /// </summary>
        /// <param name="profile">Профиль.</param>
        /// <param name="databaseName">Имя БД.</param>
        /// <param name="modelName">Имя модели представления.</param>
        /// <param name="cancellationToken">Токен прерывания.</param>
        /// <exception cref="InvalidOperationException" />
        /// <exception cref="ArgumentException" />
        public static async Task<PresentationModel> GetPresentationModel(Profile profile, string databaseName, string modelName, CancellationToken cancellationToken)
        {
            if (profile == null)
                throw new ArgumentNullException(nameof(profile));
            if (string.IsNullOrEmpty(modelName))
                throw new ArgumentNullException(nameof(modelName));
            if(string.IsNullOrEmpty(databaseName))
                throw new ArgumentNullException(nameof(databaseName));

            // Thrown outside the try block, so this error is not wrapped a second time by the
            // catch below.
            var modelProfile = await profile.GetNodeAsync(new List<string> { databaseName, "PresentationModels" }, cancellationToken)
                               ?? throw new InvalidOperationException("Не удалось получить перечень описаний моделей представления из профиля");

            try
            {
                // Each lookup step returns null instead of throwing when its data is missing: no
                // child nodes, no node with the model name, no parameters, or an Items parameter
                // that is absent or not a string.
                var models = await modelProfile.ChildNodes.GetAllAsync(cancellationToken);
                if (models == null)
                    return null;

                var modelNode = models.FirstOrDefault(node => node.Name == modelName);
                if (modelNode == null)
                    return null;

                var parameters = await modelNode.Parameters.GetAllAsync(cancellationToken);
                if (parameters == null)
                    return null;

                var itemsParameter = parameters.FirstOrDefault(item => item.Name == "Items");
                if (itemsParameter == null || itemsParameter.ValueType != ProfileParameterValueType.String)
                    return null;

                // A JSON literal null yields an empty item list instead of a null model.
                var itemDtos = JsonSerializer.Deserialize<List<PresentationModelItemDto>>(itemsParameter.GetValueAs<string>()) ?? new List<PresentationModelItemDto>();

                return new PresentationModel(modelNode.Name, itemDtos);
            }
            catch (Exception exception)
            {
                // Every failure inside the block, including malformed JSON and the item
                // constructors' argument checks, reaches the caller as InvalidOperationException
                // with the cause as its inner exception.
                throw new InvalidOperationException("Не удалось получить описание модели представления из профиля", exception);
            }
        }
    }
}
