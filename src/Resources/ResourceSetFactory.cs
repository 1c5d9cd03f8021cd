namespace SSCore.Resources
{
	using System;
	using System.IO;
	using System.Resources;

	/// <summary>
	/// 
	/// 
	/// A base class used by the ResourceManager that abstracts creation of
	/// ResourceSet objects.  That is, the ResourceManager doesn't know what
	/// kind of ResourceSet it is creating, nor what its constructor looks
	/// like.  All the ResourceManager knows is it has a working factory that
	/// can create a ResourceSet.</p></p>
	/// 
	/// If you are using a custom ResourceSet, you must write your own ResourceSetFactory, 
	/// but it should be fairly straightforward.  Let's say you've written your own 
	/// <code>ResourceSet</code> class called (surprise) <code>MyResourceSet</code>.  
	/// Simply make the following factory class:
	/// 
	/// <blockquote><pre>
	/// public class MyResourceSetFactory : ResourceSetFactory {
	/// 
	///        public override ResourceSet CreateResourceSet(IResourceReader reader) {
	///                return new MyResourceSet(reader);
	///        }
	/// }
	/// </pre></blockquote>
	/// 
	/// 
	/// </summary>
	internal abstract class ResourceSetFactory
	{
		/// <summary>
		/// Subclasses supply every creation path. The public methods only forward to these, so each
		/// overload does whatever the subclass defines.
		/// </summary>
		protected abstract System.Resources.ResourceSet _doCreateResourceSet();
		/// <summary>
		/// This overload takes a Crestron stream rather than System.IO.Stream.
		/// </summary>
		protected abstract System.Resources.ResourceSet _doCreateResourceSet(Crestron.SimplSharp.CrestronIO.Stream stream);
		protected abstract System.Resources.ResourceSet _doCreateResourceSet(IResourceReader reader);
		protected abstract System.Resources.ResourceSet _doCreateResourceSet(string zFileName);
		protected abstract Type _doGetType();

		public System.Resources.ResourceSet CreateResourceSet()
		{
			return _doCreateResourceSet();
		}

		public System.Resources.ResourceSet CreateResourceSet(Crestron.SimplSharp.CrestronIO.Stream stream)
		{
			return _doCreateResourceSet(stream);
		}

		public System.Resources.ResourceSet CreateResourceSet(IResourceReader reader)
		{
			return _doCreateResourceSet(reader);
		}

		public System.Resources.ResourceSet CreateResourceSet(string zFileName)
		{
			return _doCreateResourceSet(zFileName);
		}

		/// <summary>
		/// The ResourceSet type this factory produces. It calls _doGetType on every read and is not
		/// cached.
		/// </summary>
		public Type ResourceSetType
		{
			get { return _doGetType(); }
		}
	}
}
