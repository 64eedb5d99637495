// Stand-in for the Welririx platform: the server application (settings, strings, configuration, components)
// and the signed-in user, read from stubs/Welririx/Welririx.config.
namespace Welririx.Core
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Resources;
	using System.Xml.Linq;
	using Welririx.Core.Configuration;
	using Welririx.Core.Data;

	public class Employee
	{
		public string Name { get; set; }
		public override string ToString() => Name;
	}

	/// <summary>The signed-in user (a sign-in stand-in): name, employee, granted access IDs.</summary>
	public class User
	{
		public string Name { get; set; }
		public Employee Employee { get; set; }
		public HashSet<int> GrantedAccess { get; } = new HashSet<int>();
		private readonly DataProvider m_Provider;

		public User(DataProvider provider) { m_Provider = provider; }

		public bool HasAccess(int accessID) => GrantedAccess.Contains(accessID);

		/// <summary>No licence is granted here: licensed features stay off.</summary>
		public bool HasLicense(string product) => false;

		public DataProvider GetProvider() => m_Provider;
	}

	/// <summary>The string table: texts of the owner assembly's Strings resources, by ID.</summary>
	public class StringTable
	{
		public Result LoadLocalString(ref string text, object owner, string id, params object[] args)
		{
			System.Reflection.Assembly assembly = (owner as Type ?? owner.GetType()).Assembly;
			string resource = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(".Strings.resources"));
			string found = resource == null ? null
				: new ResourceManager(resource.Substring(0, resource.Length - ".resources".Length), assembly).GetString(id, CultureInfo.InvariantCulture);
			if (found == null)
				return new Result(owner, 1, ResultSeverity.Error, "No string with ID " + id + " in " + assembly.GetName().Name + ".");
			text = args != null && args.Length > 0 ? string.Format(found, args) : found;
			return Result.Success;
		}
	}

	public class SysConfig
	{
		public int MaximumUnPagedLookups { get; set; }
	}

	/// <summary>The server application: one per process.</summary>
	public class AppServer
	{
		private static AppServer m_Current;
		public static AppServer Current => m_Current ?? (m_Current = new AppServer(FindSettings()));

		public string Root { get; }
		public string ViewsFolder { get; }
		public string PagePath { get; }
		public DataProvider Provider { get; }
		public User CurrentUser { get; }
		public StringTable Strings { get; } = new StringTable();
		public ConfigContext ConfigContext { get; }
		public SysConfig SysConfig { get; }

		public AppServer(string settingsFile)
		{
			XElement settings = XElement.Load(settingsFile);
			Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(settingsFile), (string)settings.Element("Root")));
			ViewsFolder = Path.Combine(Root, (string)settings.Element("ViewsFolder"));
			PagePath = (string)settings.Element("PagePath");
			Provider = new DataProvider((string)settings.Element("Connection"));
			ConfigContext = new ConfigContext(Path.Combine(Root, (string)settings.Element("ConfigFolder")));
			SysConfig = new SysConfig { MaximumUnPagedLookups = (int)settings.Element("MaximumUnPagedLookups") };
			XElement user = settings.Element("User");
			CurrentUser = new User(Provider) { Name = (string)user.Attribute("Name"), Employee = new Employee { Name = (string)user.Attribute("Employee") } };
			foreach (string id in ((string)user.Attribute("Access")).Split(','))
				CurrentUser.GrantedAccess.Add(int.Parse(id.Trim()));
		}

		/// <summary>Welririx.config is looked for from the program's folder upwards.</summary>
		private static string FindSettings()
		{
			for (DirectoryInfo folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); folder != null; folder = folder.Parent)
			{
				string file = Path.Combine(folder.FullName, "stubs", "Welririx", "Welririx.config");
				if (File.Exists(file)) return file;
			}
			throw new FileNotFoundException("stubs/Welririx/Welririx.config was not found above " + AppDomain.CurrentDomain.BaseDirectory);
		}

		public DateTime GetDateNow() => DateTime.Now;

		/// <summary>Creates a component by moniker (its full class name) and hands it the user.</summary>
		public object NewComponent(string moniker, User user)
		{
			Type type = FindType(moniker);
			if (type == null) return null;
			object component = Activator.CreateInstance(type);
			if (component is Business.Component owned) owned.User = user ?? CurrentUser;
			return component;
		}

		/// <summary>An interface type IName is served by the class Name beside it.</summary>
		public T NewComponent<T>() where T : class
		{
			Type type = typeof(T);
			string moniker = type.IsInterface && type.Name.StartsWith("I") ? type.Namespace + "." + type.Name.Substring(1) : type.FullName;
			return NewComponent(moniker, CurrentUser) as T;
		}

		/// <summary>A class of a loaded assembly, else of the assembly named like its namespace (a module such as Welririx.Billing).</summary>
		public static Type FindType(string fullName)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName, false)).FirstOrDefault(t => t != null);
			for (int dot = fullName.LastIndexOf('.'); type == null && dot > 0; dot = fullName.LastIndexOf('.', dot - 1))
			{
				try { type = System.Reflection.Assembly.Load(fullName.Substring(0, dot)).GetType(fullName, false); }
				catch (IOException) { }
			}
			return type;
		}
	}
}

namespace Welririx.Core.Configuration
{
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml.Linq;
	using Welririx.Core.ConfigurationNew.Derived.Billing;

	/// <summary>Reads "&lt;family&gt;.config" from the configuration folder, fresh at each call.</summary>
	public class ConfigContext
	{
		private readonly string m_Folder;
		public ConfigContext(string folder) { m_Folder = folder; }

		public FamilyConfig GetConfig(string family)
		{
			XElement document = XElement.Load(Path.Combine(m_Folder, family + ".config"));
			return family == "Billing" ? new BillingConfig(document) : new FamilyConfig(document);
		}
	}

	public class FamilyConfig
	{
		public XElement Document { get; }
		public ConfigSection Config { get; }

		public FamilyConfig(XElement document)
		{
			Document = document;
			Config = new ConfigSection(document);
		}

		/// <summary>The column that a common ID stands for, from the CommonIDs map.</summary>
		public string ColumnOf(string commonID)
		{
			XElement entry = Document.Element("CommonIDs")?.Elements("CommonID").FirstOrDefault(e => (string)e.Attribute("ID") == commonID);
			return entry == null ? null : (string)entry.Attribute("Column");
		}

		public string SearchTable => (string)Document.Element("CommonIDs")?.Attribute("Table");
	}

	public class ConfigSection
	{
		public ItemCollection Items { get; }
		public ConfigSection(XElement document) { Items = new ItemCollection(document); }
	}

	public class ItemCollection
	{
		private readonly XElement m_Document;
		public ItemCollection(XElement document) { m_Document = document; }

		public TypesConfigElement GetTypesElement(string name)
		{
			XElement types = m_Document.Element("Types")?.Elements("Types").FirstOrDefault(e => (string)e.Attribute("Name") == name);
			return new TypesConfigElement
			{
				Types = types == null ? new List<TypeConfigElement>()
					: types.Elements("Type").Select(t => new TypeConfigElement { ID = (string)t.Attribute("ID"), Value = (string)t.Attribute("Value") }).ToList()
			};
		}
	}
}

namespace Welririx.Core.ConfigurationNew.Derived.Billing
{
	using System.Collections.Generic;
	using System.Xml.Linq;
	using Welririx.Core.Configuration;

	public class BillingConfig : FamilyConfig
	{
		public BillingConfig(XElement document) : base(document) { }
	}

	/// <summary>A named list of types; each has a display text (ID) and a stored code (Value).</summary>
	public class TypesConfigElement
	{
		public List<TypeConfigElement> Types { get; set; }
	}

	public class TypeConfigElement
	{
		public string ID { get; set; }
		public string Value { get; set; }
	}
}
