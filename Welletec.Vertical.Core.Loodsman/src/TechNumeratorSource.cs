/*
 * Reads and writes which model numerators are enabled for one object, storing the disabled ones as
 * a custom-data blob on the object's version under a fixed GUID key. For objects of the common
 * technology type whose templated type is Child, reads and writes are redirected to the prototype
 * technology when one exists, so the child shares its prototype's settings. Otherwise the enabled
 * list is every model numerator except those whose ids appear in the stored blob. The blob holds a
 * 32-bit count followed by that many 32-bit ids.
 */
using System.Text;

namespace Welletec.Vertical.Core.Loodsman;

internal class TechNumeratorSource : ITechNumeratorSource
{
	private const string DISABLED_NUMERATOR_CUSTOMDATA_ID = "{7FC51327-0128-4750-898D-AABD34A5EA21}";

	private readonly TechObject _Owner;

	[TechConstant]
	private readonly string _COMMON_TECHNOLOGY_TYPE = string.Empty;

	public TechNumeratorSource(TechObject owner)
	{
		_Owner = owner;
		// This runs after _Owner is set because the constants are read through the owner's
		// repository.
		TechConstantEnumerationExtensions.FillConstantFieldsValues(_Owner.Repository.Model.Constants, this);
	}

	public async Task<IReadOnlyList<ITechNumerator>> GetEnabledNumerators(CancellationToken cancellationToken)
	{
		if (_Owner.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
		{
			// Only the first templated type is used; an empty result gives the enum's default
			// value, which skips the redirect unless that default is Child.
			TechTemplatedType templatedTypes = (await _Owner.Repository.TemplateManager.GetTechnologiesTemplatedTypes(new List<ITechObject> { _Owner}, cancellationToken)).FirstOrDefault();
			if (templatedTypes == TechTemplatedType.Child)
			{
				ITechObject prototype = await _Owner.Repository.TemplateManager.GetPrototypeTechnology(_Owner, cancellationToken);
				if (prototype is not null) {
					// The prototype's own source applies the same rule, so the redirect can go
					// through several prototypes.
					return await prototype.Numerators.GetEnabledNumerators(cancellationToken);
				}
			}
		}
		
		var numerators = _Owner.Repository.Model.Numerators.GetAll();

		var dictionary = await _Owner.Repository.CustomDataManager.GetObjectVersionCustomDataDictionary(_Owner.Id, cancellationToken);
		// A missing key leaves data null, which means every model numerator counts as enabled.
		dictionary.TryGetValue(Guid.Parse(DISABLED_NUMERATOR_CUSTOMDATA_ID), out byte[]? data);
		if (data is not null)
		{
			var disabledNumeratorsIds = GetNumeratorsIds(data);
			// For example, model ids 1, 2 and 3 with a stored blob listing 2 give enabled
			// numerators 1 and 3.
			numerators = numerators.Where(item => !disabledNumeratorsIds.Contains(item.Id)).ToList();
		}

		return numerators;
	}

	public async Task SetNumerators(IReadOnlyList<ITechNumerator> numerators, CancellationToken cancellationToken)
	{
		if (numerators is null)
		{
			throw new ArgumentNullException(nameof(numerators));
		}

		if (_Owner.IsInstanceOf(_COMMON_TECHNOLOGY_TYPE))
		{
			TechTemplatedType templatedTypes = (await _Owner.Repository.TemplateManager.GetTechnologiesTemplatedTypes(new List<ITechObject> { _Owner }, cancellationToken)).FirstOrDefault();
			if (templatedTypes == TechTemplatedType.Child)
			{
				ITechObject prototype = await _Owner.Repository.TemplateManager.GetPrototypeTechnology(_Owner, cancellationToken);
				if (prototype is not null) 
				{
					await prototype.Numerators.SetNumerators(numerators, cancellationToken);
					return;
				}
			}
		}
		
		// Except compares numerator objects by their equality, not by id; with model ids 1, 2 and
		// 3 and only numerator 1 passed, ids 2 and 3 are stored as disabled, and an empty list
		// disables all of them.
		List<int> disabledNumeratorsIds = _Owner.Repository.Model.Numerators.GetAll().Except(numerators).Select(item => item.Id).ToList();
		// The blob is rewritten as a whole, so the previous disabled set is replaced rather than
		// merged.
		await _Owner.Repository.CustomDataManager.SetObjectVersionCustomData(_Owner, Guid.Parse(DISABLED_NUMERATOR_CUSTOMDATA_ID), GetNumeratorsIdsBytes(disabledNumeratorsIds), cancellationToken);
	}

	private static List<int> GetNumeratorsIds(byte[] data)
	{
		var result = new List<int>();
		if (data == null)
		{
			return result;
		}

		using var memoryStream = new MemoryStream(data);
		using var reader = new BinaryReader(memoryStream, Encoding.UTF8);
		// BinaryReader reads little-endian integers; a blob shorter than four bytes plus four per
		// counted id throws EndOfStreamException.
		var count = reader.ReadInt32();
		for (var i = 0; i < count; i++)
		{
			result.Add(reader.ReadInt32());
		}

		return result;
	}

	private static byte[] GetNumeratorsIdsBytes(List<int> ids)
	{
		using var memoryStream = new MemoryStream();
		using var writer = new BinaryWriter(memoryStream, Encoding.UTF8);
		// The count goes first, so ids 2 and 3 produce twelve bytes: the count 2, then 2, then 3.
		writer.Write(ids.Count);
		foreach (var id in ids)
		{
			writer.Write(id);
		}
		// Flushing before ToArray ensures every written byte has reached the memory stream.
		writer.Flush();

		return memoryStream.ToArray();
	}

	#region Explicit Members

	Task<IReadOnlyList<ITechNumerator>> ITechNumeratorSource.GetEnabledNumerators(CancellationToken cancellationToken) { return GetEnabledNumerators(cancellationToken); }

	Task ITechNumeratorSource.SetNumerators(IReadOnlyList<ITechNumerator> numerators, CancellationToken cancellationToken) { return SetNumerators(numerators, cancellationToken); }

	#endregion
}
