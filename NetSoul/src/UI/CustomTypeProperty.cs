/*
 * Gives a PropertyGrid localized property names. The grid asks this ICustomTypeDescriptor for its
 * properties, and GetProperties rebuilds each descriptor with a DisplayNameAttribute looked up in
 * the ResourceManager. Every other member forwards to TypeDescriptor's default reflection.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace Selrotia.NetSoul.UI
{
	/// <summary>
	/// Object shown in a PropertyGrid whose properties are named, in the grid, by the strings of
	/// the given ResourceManager; a property's key is its own name, and a property with no
	/// string keeps its name.
	/// </summary>
	public abstract class CustomTypeProperty : ICustomTypeDescriptor
	{
		private ResourceManager _resManager;

		protected CustomTypeProperty(ResourceManager mgr)
		{
			_resManager = mgr;
		}

		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// Passing true reads the type's own properties without calling back into this method,
			// which would otherwise recurse.
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this, attributes, true);
			PropertyDescriptor[] named = new PropertyDescriptor[properties.Count];
			for (int i = 0; i < properties.Count; i++)
			{
				// GetString uses the current UI culture and returns null when no string has this
				// key.
				string displayName = _resManager.GetString(properties[i].Name);
				if (displayName == null)
				{
					displayName = properties[i].Name;
				}
				// The copy keeps the property's getter, setter and attributes, and adds only the
				// display name.
				named[i] = TypeDescriptor.CreateProperty(GetType(), properties[i], new DisplayNameAttribute(displayName));
			}
			return new PropertyDescriptorCollection(named);
		}

		public PropertyDescriptorCollection GetProperties()
		{
			return GetProperties(null);
		}

		#region ICustomTypeDescriptor Members left to the type
		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		public string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			// The grid reads and writes values on this object itself.
			return this;
		}
		#endregion
	}
}
