/*
 * Keeps expander open/closed flags by name, attached to an IDataExtension so they outlive the
 * editor that shows them. From returns the attached instance or creates and attaches one.
 */
using Ixvoto.Utilities.DependencyContainer;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace SimCentral.Client.ViewModel.Base
{
    public class EditorExpansionState
    {
        /// <summary>
        /// IsExpandedState key, returns a boolean.
        /// </summary>
        /// <param name="indexer"></param>
        /// <returns></returns>
        public bool this[string indexer]
        {
            get
            {
                // Reading an unknown name stores false, so every name read becomes an entry.
                if (!isExpandedState.TryGetValue(indexer, out bool value))
                {
                    value = isExpandedState[indexer] = false;
                }

                return value;
            }

            set
            {
                isExpandedState[indexer] = value;
            }
        }

        /// <summary>
        /// Expanders are stored on ImplementationObjects after the user navigates away from the CalcMethods.
        /// </summary>
        /// <param name="dataExtension"></param>
        /// <param name="initializer"></param>
        /// <returns></returns>
        public static EditorExpansionState From(IDataExtension dataExtension, Action<EditorExpansionState> initializer = null)
        {
            // With no extension there is nothing to attach to, so callers must handle null.
            if (dataExtension == null)
            {
                return null;
            }

            var value = dataExtension.GetExtension<EditorExpansionState>();
            if (value == null)
            {
                dataExtension.AddExtension(value = new EditorExpansionState());
                // The initializer runs only when the instance is first created, not on later
                // lookups.
                if (initializer != null)
                {
                    initializer(value);
                }
            }

            return value;
        }

        /// <summary>
        /// Names are compared ordinally, so they are case-sensitive.
        /// </summary>
        readonly IDictionary<string, bool> isExpandedState = new Dictionary<string, bool>(StringComparer.Ordinal);
    }
}
