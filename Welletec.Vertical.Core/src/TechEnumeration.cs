using System.Collections;

namespace Welletec.Vertical.Core;

/// <summary>
/// Перечисление объектов представления модели.
/// </summary>
/// <remarks>
/// Элементы копируются в список при создании: объекты модели создаются один раз и сравниваются
/// по ссылке.
/// </remarks>
/// <typeparam name="T">Тип элемента перечисления.</typeparam>
internal class TechEnumeration<T> : ITechEnumeration<T>
{
    public TechEnumeration(IEnumerable<T> items)
    {
        Items = items.ToList();
    }

    /// <summary>
    /// Элементы перечисления.
    /// </summary>
    protected IReadOnlyList<T> Items { get; }

    public int Count => Items.Count;

    public T this[int index] => Items[index];

    public bool Contains(T item) => Items.Contains(item);

    public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
