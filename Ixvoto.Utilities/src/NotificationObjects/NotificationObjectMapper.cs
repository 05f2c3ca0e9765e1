/*
 * Turns DependsOn and CalculatedUsing attributes on a derived type into reverse maps from a source
 * property name to the properties or parameterless methods that depend on it. When a property
 * changes, those maps are used to raise notifications for dependent properties and to invoke
 * dependent methods. The static Get...Mapping methods build the maps, and derived code passes them
 * back in. Both OnPropertyChanged overrides raise the base notification first, then call
 * CalculatedFrom, which derived types override to supply their calculated maps. Dependents are
 * notified through the same override, so chains of dependencies are followed in turn.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace Ixvoto.Utilities.NotificationObjects
{
    public abstract class NotificationObjectMapper : NotificationObject
    {
        protected static Dictionary<string, List<string>> GetPropertiesMapping<T>() where T : class
        {
            return GetPropertiesMapping<T>(typeof(DependsOnAttribute));
        }

		/// <summary>
		/// Scans the public instance properties of T and inverts their attributes. For example, a
		/// Total property marked [DependsOn("Price", "Quantity")] yields Price -&gt; [Total] and
		/// Quantity -&gt; [Total]. A name listed twice adds the dependent twice, so it is notified
		/// twice.
		/// </summary>
		private static Dictionary<string, List<string>> GetPropertiesMapping<T>(System.Type attributeType) where T : class
		{
			var result = new Dictionary<string, List<string>>();
			foreach (PropertyInfo pi in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty))
            {
                // Every matching attribute counts (a member may carry several); inherited attributes are included.
                foreach (var property in pi.GetCustomAttributes(attributeType, true).Cast<IRelatedPropertiesAttribute>().SelectMany(a => a.Properties))
                {
                    List<string> dependents;
                    if (!result.TryGetValue(property, out dependents))
                        dependents = result[property] = new List<string>();

                    dependents.Add(pi.Name);
                }
            }
            return result;
        }

        protected static Dictionary<string, List<MethodInfo>> GetMethodsMapping<T>() where T : class
        {
            return GetMethodsMapping<T>(typeof (DependsOnAttribute));
        }

        private static Dictionary<string, List<MethodInfo>> GetMethodsMapping<T>(System.Type attributeType) where T : class
        {
            var result = new Dictionary<string, List<MethodInfo>>();
            foreach (MethodInfo methodInfo in typeof(T).GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                var dependsOnAttributes = methodInfo.GetCustomAttributes(attributeType, true).Cast<IRelatedPropertiesAttribute>().ToList();
                // Methods without the attribute are skipped before the parameter check, so only
                // attributed methods must be parameterless. Parameters are rejected because
                // dependents are later invoked with no arguments.
                if (dependsOnAttributes.Count == 0) continue;
                if (methodInfo.GetParameters().Length != 0)
                {
                    throw new System.NotSupportedException(string.Format(CultureInfo.InvariantCulture,
                        "Method '{0}' on '{1}' with DependOn attribute should not have parameters", methodInfo.Name,
                        typeof (T).FullName));
                }

                foreach (var property in dependsOnAttributes.SelectMany(a => a.Properties))
                {
                    List<MethodInfo> dependents;
                    if (!result.TryGetValue(property, out dependents))
                        dependents = result[property] = new List<MethodInfo>();

                    dependents.Add(methodInfo);
                }
            }
            return result;
        }

        protected void MappedPropertyChanged(IReadOnlyDictionary<string, List<string>> mapping, PropertyChangedEventArgs args)
        {
            MappedPropertyChanged(mapping, args.PropertyName);
        }

        protected static Dictionary<string,List<string>> GetCalculatedPropertiesMapping<T>() where T : class {
            return GetPropertiesMapping<T>(typeof(CalculatedUsingAttribute));
        }

        private void MappedPropertyChanged(IReadOnlyDictionary<string, List<string>> mapping, string propertyName)
        {
            List<string> dependent;
            // The null check comes first because Dictionary lookups throw on a null key, and the
            // string overload of OnPropertyChanged accepts a null name.
            if (propertyName != null && mapping.TryGetValue(propertyName, out dependent))
            {
                foreach (var item in dependent)
                {
                    OnPropertyChanged(item);
                }
            }
        }

        protected void DynamicMappedPropertyChanged(IReadOnlyDictionary<string, List<string>> mapping, PropertyChangedEventArgs args, string graphicObjectType)
        {
            // Only names with exactly three colon-separated parts are handled, and the first two
            // parts are replaced. For example, "A:B:Width" with graphicObjectType "Line" is looked
            // up as "GD:Line:Width". A null name or any other part count does nothing.
            var strings = args.PropertyName?.Split(':');
            if (strings == null || strings.Length != 3) return;

            var propertyName = $"GD:{graphicObjectType}:{strings[2]}";
            MappedPropertyChanged(mapping, propertyName);
        }

        protected void MappedMethodInvoke( IReadOnlyDictionary<string, List<MethodInfo>> mapping, PropertyChangedEventArgs args)
        {
            MappedMethodInvoke(mapping, args.PropertyName);
        }

        protected static Dictionary<string, List<MethodInfo>> GetCalculatedMethodsMapping<T>() where T : class
        {
            return GetMethodsMapping<T>(typeof(CalculatedUsingAttribute));
        }

        private void MappedMethodInvoke(IReadOnlyDictionary<string, List<MethodInfo>> mapping, string propertyName)
        {
            List<MethodInfo> dependent;
            if (propertyName == null || !mapping.TryGetValue(propertyName, out dependent)) return;

            foreach (var item in dependent)
            {
                // The method is invoked on this instance with no arguments; any exception it
                // throws reaches the caller wrapped in TargetInvocationException.
                item.Invoke(this, null);
            }
        }

        public override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The base notification is raised before dependents are processed, so listeners see
            // the source property change first.
            base.OnPropertyChanged(propertyName);
            CalculatedFrom(propertyName);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            CalculatedFrom(e.PropertyName);
        }

        protected void CalculatedFrom(
            IReadOnlyDictionary<string, List<string>> calculatedPropertyMapping,
            IReadOnlyDictionary<string, List<MethodInfo>> calculatedMethodMapping,
            string propertyName)
        {

            // Dependent properties are notified before dependent methods run.
            MappedPropertyChanged(calculatedPropertyMapping, propertyName);
            MappedMethodInvoke(calculatedMethodMapping, propertyName);
        }

        /// <summary>
        /// The default does nothing, so no calculated mappings apply until a derived type overrides
        /// this to call the three-argument overload with its maps.
        /// </summary>
        protected virtual void CalculatedFrom(string propertyName) { }
    }
}
