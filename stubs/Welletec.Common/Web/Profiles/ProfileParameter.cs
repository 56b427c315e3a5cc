// Stand-in for the maker's Welletec.Common profile parameter, which no registry serves: a
// client-side object over ProfilesClient (data model and routes: see ProfilesClient).
using System.Globalization;
using Welletec.Common.Web.Client;
using Welletec.Common.Web.DataModels;

namespace Welletec.Common.Web.Profiles;

/// <summary>A named parameter of a profile node; its value is text read by its <see cref="ValueType"/>.</summary>
public class ProfileParameter
{
    private readonly ProfilesClient _Client;
    private readonly Guid _NodeId;
    private string _Value;

    internal ProfileParameter(ProfilesClient client, Guid nodeId, ProfileParameterDto data)
    {
        _Client = client;
        _NodeId = nodeId;
        Name = data.Name;
        ValueType = data.ValueType;
        _Value = data.Value;
    }

    public string Name { get; }

    public ProfileParameterValueType ValueType { get; }

    /// <summary>The value as string (the text), int (the text as a decimal integer) or byte[] (the text as Base64).</summary>
    public T GetValueAs<T>() =>
        (T)(typeof(T) == typeof(string) ? _Value
            : typeof(T) == typeof(int) ? int.Parse(_Value, CultureInfo.InvariantCulture)
            : typeof(T) == typeof(byte[]) ? (object)Convert.FromBase64String(_Value)
            : throw new InvalidCastException($"A profile parameter cannot be read as {typeof(T)}."));

    /// <summary>Stores the text as the value.</summary>
    public async Task SetValueAsync(string value, CancellationToken cancellationToken)
    {
        await _Client.SetParameterValueAsync(_NodeId, new ProfileParameterDto { Name = Name, Value = value, ValueType = ValueType }, cancellationToken);
        _Value = value;
    }

    /// <summary>Stores the bytes, in Base64, as the value.</summary>
    public Task SetValueAsync(byte[] value, CancellationToken cancellationToken) =>
        SetValueAsync(Convert.ToBase64String(value), cancellationToken);
}
