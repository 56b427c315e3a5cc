using Welletec.Vertical.Core.DataModels;

namespace Welletec.Vertical.Core;

/// <summary>
///     (Resource: TechObjectTypeAttributeVariativeTechnologyOptions)
/// </summary>
public class TechObjectTypeAttributeVariativeTechnologyOptions
    : ITechObjectTypeAttributeVariativeTechnologyOptions {

    /// <summary>
    ///     Конструктор опций.
    /// </summary>
    /// <param name="data">
    ///     Данные для заполнения моделей.
    /// </param>
    public TechObjectTypeAttributeVariativeTechnologyOptions(
        TechObjectTypeAttributeVariativeTechnologyOptionsDto data) {
        // The prototype and variant options are built from their own DTO sections; a null section
        // is not guarded here, so both must be present in the data.
        this.Prototype = new TechObjectTypeAttributeVariativeTechnologyPrototypeOptions(data.Prototype);
        this.Variant = new TechObjectTypeAttributeVariativeTechnologyVariantOptions(data.Variant);
    }

    /// <summary>
    ///     Опции для прототипа в модели атрибута объектного типа для вариативной технологии.
    /// </summary>
    public ITechObjectTypeAttributeVariativeTechnologyPrototypeOptions Prototype { get; }

    /// <summary>
    ///     Опции для варианта в модели атрибута объектного типа для вариативной технологии.
    /// </summary>
    public ITechObjectTypeAttributeVariativeTechnologyVariantOptions Variant { get; }

    /// <summary>
    ///     (Resource: Dto)
    /// </summary>
    public TechObjectTypeAttributeVariativeTechnologyOptionsDto ToDto() {
        // Round trip: the DTO rebuilt here matches the one the constructor took, because each part
        // writes back exactly what it read.
        return new TechObjectTypeAttributeVariativeTechnologyOptionsDto {
            Prototype = this.Prototype.ToDto(),
            Variant = this.Variant.ToDto()
        };
    }
}

/// <summary>
///     Опции для прототипа в модели атрибута объектного типа для вариативной технологии
///     (Resource: TechObjectTypeAttributeVariativeTechnologyOptions_class)
/// </summary>
public class TechObjectTypeAttributeVariativeTechnologyPrototypeOptions
    : ITechObjectTypeAttributeVariativeTechnologyPrototypeOptions {
    /// <summary>
    ///     Конструктор опций.
    /// </summary>
    /// <param name="data">
    ///     Данные для заполнения моделей.
    /// </param>
    public TechObjectTypeAttributeVariativeTechnologyPrototypeOptions(
        TechObjectTypeAttributeVariativeTechnologyPrototypeOptionsDto data) {
    }
    /// <summary>
    ///     (Resource: Dto)
    /// </summary>
    public TechObjectTypeAttributeVariativeTechnologyPrototypeOptionsDto ToDto() {
        // The prototype options keep no state, so the DTO is always empty and any input data is
        // dropped.
        return new TechObjectTypeAttributeVariativeTechnologyPrototypeOptionsDto();
    }
}

/// <summary>
///     Опции для варианта в модели атрибута объектного типа для вариативной технологии
///     (Resource: TechObjectTypeAttributeVariativeTechnologyOptions_class)
/// </summary>
public class TechObjectTypeAttributeVariativeTechnologyVariantOptions
    : ITechObjectTypeAttributeVariativeTechnologyVariantOptions {
    /// <summary>
    ///     Конструктор опций.
    /// </summary>
    /// <param name="data">
    ///     Данные для заполнения моделей.
    /// </param>
    public TechObjectTypeAttributeVariativeTechnologyVariantOptions(
        TechObjectTypeAttributeVariativeTechnologyVariantOptionsDto data) {
        // When false, the variant takes the attribute value from the prototype instead of keeping
        // its own.
        this.CanChange = data.CanChange;
    }
    /// <summary>
    ///     Может ли вариант изменять атрибут
    ///     (Resource: AttributeVariativeTechnologyVariantOptionsCanChange)
    /// </summary>
    /// <remarks>
    ///     Если равен true, то есть возможность для варианта изменить это значение,
    ///     а если равно false, то - значения берутся из прототипа
    ///     (Resource: AttributeVariativeTechnologyVariantOptionsCanChange_dsc)
    /// </remarks>
    public bool CanChange { get; }
    /// <summary>
    ///     (Resource: Dto)
    /// </summary>
    public TechObjectTypeAttributeVariativeTechnologyVariantOptionsDto ToDto() {
        // Only CanChange is carried, so a DTO made here holds nothing else for the variant.
        return new TechObjectTypeAttributeVariativeTechnologyVariantOptionsDto {
            CanChange = this.CanChange
        };
    }
}
