using System;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Vertical
{
  /// <summary>
  /// Расширения для перечислений.
  /// </summary>
  public static class EnumerableExtensions
  {
    /// <summary>
    /// Возвращает элементы с различающимися ключами.
    /// </summary>
    /// <param name="source">Исходное перечисление.</param>
    /// <param name="keySelector">Функция получения ключа.</param>
    /// <param name="comparer">Сравнитель ключей.</param>
    /// <returns>Элементы с уникальными ключами.</returns>
    public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
    {
      // The set is created once per enumeration and filled lazily as the result is read. The first
      // element for each key is kept and later ones are dropped. A second enumeration of the same
      // result starts with an empty set and returns the same elements again.
      var knownKeys = new HashSet<TKey>(comparer);
      foreach (var element in source)
      {
        if (knownKeys.Add(keySelector(element)))
          yield return element;
      }
    }
  }
}
