// Stand-in for the Welririx platform: builds a view from its .aspx/.ascx markup. The Inherits class is
// created, the markup's controls are created into it, fields with a control's ID are set, OnInit runs.
namespace Welririx.UI.Web.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Text.RegularExpressions;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Xml.Linq;
	using Welririx.Core;

	public static class ViewLoader
	{
		private static readonly Regex Directive = new Regex(@"<%@\s*(\w+)(.*?)%>", RegexOptions.Singleline);
		private static readonly Regex Attribute = new Regex(@"(\w+)\s*=\s*""([^""]*)""");
		private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static Control Load(string file)
		{
			string text = File.ReadAllText(file);
			string inherits = null;
			Dictionary<string, string> prefixes = new Dictionary<string, string>();
			foreach (Match directive in Directive.Matches(text))
			{
				Dictionary<string, string> attributes = Attribute.Matches(directive.Groups[2].Value).Cast<Match>()
					.ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value, StringComparer.OrdinalIgnoreCase);
				if (attributes.ContainsKey("Inherits")) inherits = attributes["Inherits"];
				if (directive.Groups[1].Value == "Register") prefixes[attributes["TagPrefix"]] = attributes["Namespace"];
			}
			string body = Regex.Replace(Directive.Replace(text, ""), @"<%--.*?--%>", "", RegexOptions.Singleline);
			XElement markup = XElement.Parse("<view " + string.Join(" ", prefixes.Keys.Select(p => "xmlns:" + p + "=\"" + p + "\"")) + ">" + body + "</view>");

			Type type = inherits != null ? AppServer.FindType(inherits) ?? throw new TypeLoadException("No class " + inherits + " for " + file)
				: file.EndsWith(".ascx", StringComparison.OrdinalIgnoreCase) ? typeof(UserControl) : typeof(Page);
			Control root = (Control)Activator.CreateInstance(type);
			AddChildren(root, markup, prefixes, Path.GetDirectoryName(file));
			BindFields(root);
			typeof(Control).GetMethod("OnInit", InstanceMembers).Invoke(root, new object[] { EventArgs.Empty });
			typeof(Control).GetMethod("OnLoad", InstanceMembers).Invoke(root, new object[] { EventArgs.Empty });
			return root;
		}

		private static void AddChildren(Control parent, XElement element, Dictionary<string, string> prefixes, string folder)
		{
			foreach (XElement child in element.Elements())
			{
				string prefix = child.Name.NamespaceName;
				if (prefixes.ContainsKey(prefix))
				{
					string typeName = prefixes[prefix] + "." + child.Name.LocalName;
					Type type = AppServer.FindType(typeName) ?? throw new TypeLoadException("No control class " + typeName);
					Control control = (Control)Activator.CreateInstance(type);
					foreach (XAttribute attribute in child.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.LocalName != "runat"))
						SetProperty(control, attribute.Name.LocalName, attribute.Value);
					parent.Controls.Add(control);
					if (control is UserControlContainer container && !string.IsNullOrEmpty(container.Src))
						container.Controls.Add(Load(Path.Combine(folder, container.Src)));
					AddChildren(control, child, prefixes, folder);
				}
				else if (child.Name.LocalName == "form")
				{
					HtmlForm form = new HtmlForm { ID = (string)child.Attribute("id") ?? (string)child.Attribute("ID") };
					parent.Controls.Add(form);
					AddChildren(form, child, prefixes, folder);
				}
				else
				{
					AddChildren(parent, child, prefixes, folder);
				}
			}
		}

		private static void SetProperty(Control control, string name, string value)
		{
			PropertyInfo property = control.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
			if (property == null || !property.CanWrite)
			{
				if (control is WebControl web) web.Attributes[name] = value;
				return;
			}
			Type type = property.PropertyType;
			object converted = type == typeof(string) ? value
				: type == typeof(Unit) ? Unit.Parse(value, CultureInfo.InvariantCulture)
				: type.IsEnum ? Enum.Parse(type, value, true)
				: Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			property.SetValue(control, converted);
		}

		/// <summary>Each field of the view's class that has a control's ID gets that control.</summary>
		private static void BindFields(Control root)
		{
			List<Control> controls = ControlTree.All(root).ToList();
			for (Type type = root.GetType(); type != null && type.Assembly != typeof(Control).Assembly; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(InstanceMembers | BindingFlags.DeclaredOnly))
				{
					Control control = controls.FirstOrDefault(c => c.ID == field.Name && field.FieldType.IsInstanceOfType(c));
					if (control != null) field.SetValue(root, control);
				}
			}
		}
	}
}
