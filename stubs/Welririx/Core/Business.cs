// Stand-in for the Welririx platform: components and the applet's component list.
namespace Welririx.Core.Business
{
	using System.Collections.Generic;
	using Welririx.Core.Data;

	public interface IComponent { }

	/// <summary>Base of business components: they know the user they work for and reach the database through it.</summary>
	public abstract class Component : IComponent
	{
		private User m_User;
		public User User { get => m_User ?? AppServer.Current.CurrentUser; set => m_User = value; }
		protected DataProvider Provider => User.GetProvider();
	}

	/// <summary>The components an applet keeps, by ID.</summary>
	public class CompList
	{
		private readonly Dictionary<string, IComponent> m_Components = new Dictionary<string, IComponent>();

		public void Add(IComponent component, string id) { m_Components[id] = component; }

		public IComponent GetByID(string id) => m_Components.TryGetValue(id, out IComponent component) ? component : null;
	}
}
