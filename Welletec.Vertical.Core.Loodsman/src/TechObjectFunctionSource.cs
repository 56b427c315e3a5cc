/*
 * Collects the script functions available on a Loodsman object by walking its type and then each
 * base type up the model's type hierarchy. Names already seen are skipped, so a function on a more
 * derived type hides a same-named one further up.
 */
namespace Welletec.Vertical.Core.Loodsman;

/// <summary>
/// Источник функций объекта Loodsman.
/// </summary>
/// <param name="owner">Владелец функций.</param>
internal class TechObjectFunctionSource(TechObject owner) : ITechObjectFunctionSource
{
    private readonly TechObject _Owner = owner;

    /// <inheritdoc/>
    public IReadOnlyList<ITechObjectFunction> GetAll()
    {
        var result = new List<TechObjectFunction>();
        var names = new HashSet<string>();

        var type = _Owner.Type;
        while (type is not null)
        {
            foreach (var function in type.Functions)
            {
                if (!names.Contains(function.Name))
                {
                    result.Add(new(function, _Owner));
                    _ = names.Add(function.Name);
                }
            }

            // The walk ends when this lookup yields null, which includes the case where the model
            // has no type collection.
            type = _Owner.Repository.Model.ObjectsTypes?.GetById(type.BaseId);
        }

        return result;
    }

    /// <inheritdoc/>
    public ITechObjectFunction? GetByName(string name)
    {
        return GetAll().FirstOrDefault(item => item.Function.Name == name);
    }

    #region ITechObjectFunctionSource

    IReadOnlyList<ITechObjectFunction> ITechObjectFunctionSource.GetAll() => GetAll();

    ITechObjectFunction? ITechObjectFunctionSource.GetByName(string name) => GetByName(name);

    #endregion
}
