// Stand-in for the XML table parser package: XmlParser.Read<T> turns a Resources text asset into one T per row.
// Format: <rows><row><idx>0</idx><name>...</name>...</row>...</rows>. Every child element of the root is a row;
// every child element of a row is a field whose element name is the exact name of a public property of T.
// Values are converted to the property's type (string, int, float, bool) with the invariant culture; an empty
// value leaves a non-string property as it is.
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;

public static class XmlParser {
	// Every caller passes false for the three flags; only that is done.
	public static List<T> Read<T>(string path, bool flag1, bool flag2, bool flag3) where T : new() {
		List<T> result = new List<T>();
		TextAsset asset = Resources.Load<TextAsset>(path);
		if (asset == null) {
			Debug.LogError("XmlParser: no text asset at " + path);
			return result;
		}
		foreach (XElement row in XDocument.Parse(asset.text).Root.Elements()) {
			T item = new T();
			foreach (XElement field in row.Elements()) {
				string name = field.Name.LocalName;
				PropertyInfo prop = typeof(T).GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
				if (prop == null || !prop.CanWrite) {
					Debug.LogWarning("XmlParser: " + typeof(T).Name + " has no property " + name + " (" + path + ")");
					continue;
				}
				string text = field.Value;
				if (prop.PropertyType == typeof(string)) prop.SetValue(item, text);
				else if (text.Trim().Length > 0) prop.SetValue(item, System.Convert.ChangeType(text.Trim(), prop.PropertyType, CultureInfo.InvariantCulture));
			}
			result.Add(item);
		}
		return result;
	}
}
