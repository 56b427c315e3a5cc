/*
 * Parses command-line arguments against a list of parameter descriptions. For each key the
 * constructor finds the value, falls back to a non-empty default, converts it to the declared type
 * and stores it. Validate and GetHelp then walk the descriptions in their original order, and
 * GetValue looks values up by name or alias.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Welletec.Applications.Configurator
{
	/// <summary>
	/// Набор параметров командной строки и их значений.
	/// </summary>
	public class CmdLineParameterSet
	{
		private readonly List<CmdLineParameter> _Parameters = new();
		private readonly Dictionary<CmdLineParameter, object> _Values = new();

		/// <summary>
		/// Initializes a new instance of <see cref="CmdLineParameterSet"/>.
		/// </summary>
		/// <param name="parameters">Описание параметров.</param>
		/// <param name="args">Параметры запуска приложения.</param>
		public CmdLineParameterSet(IEnumerable<CmdLineParameter> parameters, string[] args)
		{
			foreach (var parameter in parameters)
			{
				_Parameters.Add(parameter);

				var sourceValue = FindParameterValue(parameter, args);
				// An empty DefaultValue counts as no default, so such a parameter stays absent
				// from _Values when it is not given.
				if (sourceValue == null && !string.IsNullOrEmpty(parameter.DefaultValue))
					sourceValue = parameter.DefaultValue;
				if (sourceValue == null)
					continue;
				var value = ConvertParameterValue(parameter, sourceValue);
				_Values.Add(parameter, value);
			}
		}

		public string GetHelp()
		{
			var result = new StringBuilder();
			foreach (var parameter in _Parameters)
			{
				result.AppendLine(GetParameterDisplayName(parameter));
				foreach (var descLine in parameter.Description.Split(Environment.NewLine))
					result.AppendLine("  " + descLine);
			}
			return result.ToString();
		}

		public string Validate()
		{
			var result = new StringBuilder();
			foreach (var parameter in _Parameters)
			{
				if (!_Values.ContainsKey(parameter) && parameter.IsRequired)
				{
					result.AppendLine(GetParameterDisplayName(parameter));
					result.AppendLine("  Значение не задано.");
					continue;
				}
				if (parameter.ValidateValue == null)
					continue;

				// A non-empty message from the validator is reported under the parameter's display
				// name, one indented line per message line.
				var message = parameter.ValidateValue(_Values[parameter]);
				if (string.IsNullOrEmpty(message))
					continue;

				result.AppendLine(GetParameterDisplayName(parameter));
				foreach (var line in message.Split(Environment.NewLine))
					result.AppendLine("  " + line);
			}
			return result.ToString();
		}

		public object? GetValue(string name)
		{
			// The first description whose name or alias matches wins; an unknown name, or a
			// parameter with no stored value, yields null.
			var parameter = _Parameters.Find(item => item.Name == name || item.Alias == name);
			if (parameter == null)
				return null;
			return _Values.GetValueOrDefault(parameter);
		}

		#region Implementation

		private string? FindParameterValue(CmdLineParameter parameter, string[] args)
		{
			var lastProcessedIndex = args.Length - 1;
			for (var i = 0; i <= lastProcessedIndex; ++i)
			{
				if (args[i] != parameter.Name && args[i] != parameter.Alias)
					continue;

				var valueIndex = i + 1;
				// A key that is the last argument has no value, so the search goes on to any later
				// occurrence and otherwise returns null.
				if (valueIndex > lastProcessedIndex)
					continue;

				var value = args[valueIndex];
				// A following argument that starts with '-' is taken as the next key, so the bare
				// key gets an empty value: '-r -a 3' gives --rewrite an empty string.
				if (value.StartsWith('-'))
					return string.Empty;

				return value.Trim('"');
			}
			return null;
		}

		private object ConvertParameterValue(CmdLineParameter parameter, string sourceValue)
		{
			// Any text other than 'false', in any letter case, is true, so a bare boolean key with
			// an empty value reads as true. Empty numbers become 0 and an empty Guid becomes
			// Guid.Empty.
			if (parameter.ValueType == typeof(bool))
				return sourceValue.ToLower() != "false";
			if (parameter.ValueType == typeof(int))
				return !string.IsNullOrEmpty(sourceValue) ? int.Parse(sourceValue) : 0;
			if (parameter.ValueType == typeof(double))
				return !string.IsNullOrEmpty(sourceValue) ? double.Parse(sourceValue) : 0;
			if (parameter.ValueType == typeof(string))
				return sourceValue;
			if (parameter.ValueType == typeof(Guid))
				return !string.IsNullOrEmpty(sourceValue) ? Guid.Parse(sourceValue) : Guid.Empty;
			throw new FormatException(global::Welletec.Resources.ValueHasIncorrectFormat);
		}

		private string GetParameterDisplayName(CmdLineParameter parameter)
		{
			if (!string.IsNullOrEmpty(parameter.Alias))
				return parameter.Name + "|" + parameter.Alias;
			return parameter.Name;
		}

		#endregion
	}
}
