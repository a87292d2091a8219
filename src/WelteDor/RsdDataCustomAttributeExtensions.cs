/*
 * Extension methods that read one custom attribute of type T from a field or a type through
 * reflection.
 */
using System;
using System.Reflection;

namespace WelteDor
{
	public static class RsdDataCustomAttributeExtensions
	{
		/// <summary>
		/// Retrieves a custom attribute applied to a field.
		/// </summary>
		public static T GetCustomAttribute<T>(this FieldInfo element, bool inherit = true) where T : Attribute
		{
			Type attType = typeof(T);
			object[] attributes = element.GetCustomAttributes(attType, inherit);
			if (attributes.Length > 0)
			{
				foreach (object attribute in attributes)
				{
					// Only an attribute whose runtime type is exactly T matches. Subclasses of T
					// that GetCustomAttributes also returns are skipped, and null means no exact
					// match.
					if (Object.Equals(attribute.GetType(), attType))
					{
						return attribute as T;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Retrieves a custom attribute applied to a type.
		/// </summary>
		public static T GetCustomAttribute<T>(this Type element, bool inherit = true) where T : Attribute
		{
			Type attType = typeof(T);
			object[] attributes = element.GetCustomAttributes(attType, inherit);
			if (attributes.Length > 0)
			{
				foreach (object attribute in attributes)
				{
					// Same exact-type rule as the field overload.
					if (Object.Equals(attribute.GetType(), attType))
					{
						return attribute as T;
					}
				}
			}
			return null;
		}
	}
}
