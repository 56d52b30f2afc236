using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;

//ISerializable and SerializationInfo are marked obsolete in .NET; this file is the formatter the game's objects need
#pragma warning disable SYSLIB0050

// Keeps the game's objects (profiles, high scores) as files: ROOT/folder/name.data
// ROOT is the folder named by the SLALOM_DATA_DIR environment variable, or "SaveData" under the
// current directory. The objects are ISerializable; their values are written as XML.
public class StorageManager
{
	public const string DATA_DIR_VARIABLE = "SLALOM_DATA_DIR";
	public const string DEFAULT_DATA_DIR = "SaveData";
	public const string EXTENSION = ".data";

	private string RootFolder
	{
		get
		{
			string root = Environment.GetEnvironmentVariable(DATA_DIR_VARIABLE);
			if (string.IsNullOrEmpty(root))
			{
				root = Path.Combine(Directory.GetCurrentDirectory(), DEFAULT_DATA_DIR);
			}
			return root;
		}
	}

	private string FilePath(string folder, string name)
	{
		return Path.Combine(Path.Combine(this.RootFolder, folder), name + EXTENSION);
	}

	public bool FileExists(string folder, string name)
	{
		return File.Exists(this.FilePath(folder, name));
	}

	public void Save<T>(T obj, string folder, string name)
	{
		Directory.CreateDirectory(Path.Combine(this.RootFolder, folder));

		XDocument document = new XDocument(ToXml("Object", null, obj));
		document.Save(this.FilePath(folder, name));
	}

	public T LoadObject<T>(string folder, string name)
	{
		if (!this.FileExists(folder, name))
		{
			return default(T);
		}

		XDocument document = XDocument.Load(this.FilePath(folder, name), LoadOptions.PreserveWhitespace);
		return (T)FromXml(document.Root);
	}

	//Each file as "folder/name.data"
	public string[] DirFiles(string folder)
	{
		string path = Path.Combine(this.RootFolder, folder);
		if (!Directory.Exists(path))
		{
			return new string[0];
		}

		string[] files = Directory.GetFiles(path, "*" + EXTENSION);
		Array.Sort(files, StringComparer.Ordinal);
		for (int i = 0; i < files.Length; i++)
		{
			files[i] = folder + "/" + Path.GetFileName(files[i]);
		}
		return files;
	}

	public void DeleteFile(string folder, string name)
	{
		if (this.FileExists(folder, name))
		{
			File.Delete(this.FilePath(folder, name));
		}
	}

	#region Formatter

	//An ISerializable object holds its SerializationInfo entries, an array its items, anything else
	//(string, number, bool, enum) its text. A null value has no type.
	private static XElement ToXml(string tag, string name, object value)
	{
		XElement element = new XElement(tag);
		if (name != null)
		{
			element.SetAttributeValue("name", name);
		}
		if (value == null)
		{
			return element;
		}

		Type type = value.GetType();
		element.SetAttributeValue("type", type.FullName + ", " + type.Assembly.GetName().Name);

		if (value is ISerializable)
		{
			SerializationInfo info = new SerializationInfo(type, new FormatterConverter());
			((ISerializable)value).GetObjectData(info, new StreamingContext());
			foreach (SerializationEntry entry in info)
			{
				element.Add(ToXml("Value", entry.Name, entry.Value));
			}
		}
		else if (type.IsArray)
		{
			foreach (object item in (Array)value)
			{
				element.Add(ToXml("Item", null, item));
			}
		}
		else
		{
			element.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
		}
		return element;
	}

	private static object FromXml(XElement element)
	{
		XAttribute typeName = element.Attribute("type");
		if (typeName == null)
		{
			return null;
		}

		Type type = Type.GetType(typeName.Value, true);

		if (typeof(ISerializable).IsAssignableFrom(type))
		{
			SerializationInfo info = new SerializationInfo(type, new FormatterConverter());
			foreach (XElement child in element.Elements("Value"))
			{
				object value = FromXml(child);
				info.AddValue(child.Attribute("name").Value, value, value != null ? value.GetType() : typeof(object));
			}
			//The serialization constructor
			return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
			                                new object[] { info, new StreamingContext() }, null);
		}
		if (type.IsArray)
		{
			List<XElement> items = new List<XElement>(element.Elements("Item"));
			Array array = Array.CreateInstance(type.GetElementType(), items.Count);
			for (int i = 0; i < items.Count; i++)
			{
				array.SetValue(FromXml(items[i]), i);
			}
			return array;
		}
		if (type.IsEnum)
		{
			return Enum.Parse(type, element.Value);
		}
		return Convert.ChangeType(element.Value, type, CultureInfo.InvariantCulture);
	}

	#endregion
}
