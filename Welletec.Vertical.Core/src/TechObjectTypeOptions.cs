using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core;

/// <summary>
///     Опции для атрибута модели объектного типа для объединения вариативных технологий.
///     (Resource: TechObjectTypeVariativeTechnologyOptions)
/// </summary>
public class TechObjectTypeVariativeTechnologyOptions
    :ITechObjectTypeVariativeTechnologyOptions {

    /// <summary>
    ///     Конструктор опций.
    /// </summary>
    /// <param name="data">
    ///     Данные для заполнения моделей.
    /// </param>
    public TechObjectTypeVariativeTechnologyOptions(
        TechObjectTypeVariativeTechnologyOptionsDto data) {
        // Both sections of the DTO are read without a null check, so a DTO with a missing
        // prototype or variant section fails here.
        this.Prototype = new TechObjectTypeVariativeTechnologyPrototypeOptions(data.Prototype);
        this.Variant = new TechObjectTypeVariativeTechnologyVariantOptions(data.Variant);
    }

    /// <summary>
    ///     Опции в модели объектного типа для объединения вариативных технологий.
    ///     (Resource: VariativeTechnology)
    /// </summary>
    public ITechObjectTypeVariativeTechnologyPrototypeOptions Prototype { get; }

    /// <summary>
    ///     Опции в модели объектного типа для объединения вариативных технологий.
    ///     (Resource: VariativeTechnology)
    /// </summary>
    public ITechObjectTypeVariativeTechnologyVariantOptions Variant { get; }

    /// <summary>
    ///     (Resource: Dto)
    /// </summary>
    public TechObjectTypeVariativeTechnologyOptionsDto ToDto() {
        // Each part writes its own flags, so serializing and reading back keeps all four flags
        // unchanged.
        return new TechObjectTypeVariativeTechnologyOptionsDto {
            Prototype = this.Prototype.ToDto(),
            Variant = this.Variant.ToDto()
        };
    }
}

/// <summary>
///     Опции для прототипа в модели объектного типа для объединения вариативных технологий.
///     (Resource: TechObjectTypeVariativeTechnologyOptions_class)
/// </summary>
internal class TechObjectTypeVariativeTechnologyPrototypeOptions
    :ITechObjectTypeVariativeTechnologyPrototypeOptions {

    /// <summary>
    ///     Конструктор опций.
    /// </summary>
    /// <param name="data">
    ///     Данные для заполнения моделей.
    /// </param>
    public TechObjectTypeVariativeTechnologyPrototypeOptions(
        TechObjectTypeVariativeTechnologyPrototypeOptionsDto data
        ){
        // This is the only prototype flag; it decides whether the prototype may hold the object at
        // all.
        this.CanCreate = data.CanCreate;
    }
    /// <summary>
    ///     Может ли прототип содержать объект
    ///     (Resource: PrototypeCanCreate)
    /// </summary>
    /// <remarks>Если равен true, то 
    ///     прототип может содержать объект, а если равно false, то - нет.
    ///     (Resource: PrototypeCanCreate_dsc)
    /// </remarks>
    public bool CanCreate { get; }
    /// <summary>
    ///     (Resource: Dto)
    /// </summary>
    public TechObjectTypeVariativeTechnologyPrototypeOptionsDto ToDto() {
        return new TechObjectTypeVariativeTechnologyPrototypeOptionsDto {
            CanCreate = this.CanCreate
        };
    }
}

/// <summary>
///     Опции для варианта в модели объектного типа для объединения вариативных технологий.
///     (Resource: TechObjectTypeVariativeTechnologyOptions_class)
/// </summary>
public class TechObjectTypeVariativeTechnologyVariantOptions
    :ITechObjectTypeVariativeTechnologyVariantOptions {
    /// <summary>
    ///     Конструктор опций.
    /// </summary>
    /// <param name="data">
    ///     Данные для заполнения моделей.
    /// </param>
    public TechObjectTypeVariativeTechnologyVariantOptions(
        TechObjectTypeVariativeTechnologyVariantOptionsDto data) {
        // CanCreate says whether the variant may hold its own object; when false, the object comes
        // from the prototype.
        this.CanCreate = data.CanCreate;
        // CanChange applies after the variant has created its object and says whether that object
        // may then be reworked.
        this.CanChange = data.CanChange;
        // CanChangeSource governs only the "Source" property, apart from the object itself.
        this.CanChangeSource = data.CanChangeSource;
    }
    /// <summary>
    ///     Может ли вариант содержать свой объект
    ///     (Resource: VariantCanCreate)
    /// </summary>
    /// <remarks>Если равен true, то 
    ///     вариант может содержать свой объект, а если равно false, то - нет,
    ///     объект берется из прототипа
    ///     (Resource: VariantCanCreate_dsc)
    /// </remarks>
    public bool CanCreate { get; }
    /// <summary>
    ///     Может ли вариант иметь свой объект, отличный от прототипа
    ///     (Resource: VariantCanChange)
    /// </summary>
    /// <remarks>После того как вариант создан,
    ///     можно ли его переделать
    ///     (Resource: VariantCanChange_dsc)
    /// </remarks>
    public bool CanChange { get; }
    /// <summary>
    ///     Может ли вариант иметь в свойстве "Источник" значение,
    ///     отличное от значения прототипа
    ///     (Resource: VariantCanChangeSource)
    /// </summary>
    /// <remarks>После того как источник объекта вариантом изменен,
    ///     можно ли его переделать
    ///     (Resource: VariantCanChangeSource_dsc)
    /// </remarks>
    public bool CanChangeSource { get; }
    /// <summary>
    ///     (Resource: Dto)
    /// </summary>
    public TechObjectTypeVariativeTechnologyVariantOptionsDto ToDto() {
        // The three flags are written in the same order the constructor reads them, so a round
        // trip keeps them unchanged.
        return new TechObjectTypeVariativeTechnologyVariantOptionsDto {
            CanCreate = this.CanCreate,
            CanChange = this.CanChange,
            CanChangeSource = this.CanChangeSource
        };
    }
}
