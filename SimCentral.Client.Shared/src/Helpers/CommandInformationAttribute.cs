using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.Resources;


namespace SimCentral.Client.Shared.Helpers
{
    /// <summary>
    /// used to add ordering and grouping information to properties
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class MenuInformationAttribute : Attribute, IOrderingInformation
    {
        /// <summary>
        /// Gets the order
        /// </summary>
        public int Order { get; private set; }

        /// <summary>
        /// gets or sets the group
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuInformationAttribute"/> class.
        /// </summary>
        /// <param name="order">the order</param>
        public MenuInformationAttribute(int order)
        {
            Order = order;
        }
    }

    /// <summary>
    /// used to add ordering and grouping information to properties
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class CommandInformationAttribute : Attribute, IOrderingInformation
    {
        /// <summary>
        /// Gets the order
        /// </summary>
        public int Order { get; private set; }

        /// <summary>
        /// gets or sets the group
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// gets or sets the header
        /// </summary>
        public string Header { get; private set; }

        /// <summary>
        /// gets or sets the resource type
        /// </summary>
        public Type ResourceType { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandInformationAttribute"/> class.
        /// </summary>
        /// <param name="order">the order</param>
        public CommandInformationAttribute(int order, string header, Type resourceType)
        {
            // Header is a resource key looked up in ResourceType at menu build time, not the shown
            // text.
            header.ThrowIfNullArgument("header", "");

            Order = order;
            Header = header;
            ResourceType = resourceType;
        }

        /// <summary>
        /// Gets localized menu item
        /// </summary>
        /// <returns>gets the menu item for this attribute</returns>
        public string GetLocalizedMenuItem()
        {
            return ResourceReader.Read<string>(ResourceType, Header);
        }
    }

    /// <summary>
    /// Used to populate a Context Menu from a class with CommandInformationAttributes
    /// </summary>
    public static class CommandInformationPopulator
    {
        /// <summary>
        /// Populates a contextmenu from CommandInformationAttributes on properties that return IRelayCommand.  Attributes have .order and .group for ordering
        /// </summary>
        /// <param name="contextMenu">Context menu to be populated</param>
        /// <param name="viewModelOrView">object to look for attributes on.</param>
        /// <param name="group">group to populate</param>
        /// <param name="commandParameter">parameter to pass to the commands when they are executed</param>
        public static void PopulateFrom(this ContextMenu contextMenu, object viewModelOrView, string group = null, object commandParameter = null)
        {
            viewModelOrView.ThrowIfNullArgument<object>("viewModelOrView", "");
            contextMenu.ThrowIfNullArgument("contextMenu", "");

            // Keyed by attribute instance, so a property with two matching attributes adds two
            // entries.
            Dictionary<IOrderingInformation, MenuItem> entries = new Dictionary<IOrderingInformation, MenuItem>(new InstanceComparer());

            PopulateFromEntries(viewModelOrView, group, commandParameter, entries);
            SetupContextMenu(contextMenu, entries);
        }

        private sealed class InstanceComparer : IEqualityComparer<IOrderingInformation>
        {
            public bool Equals(IOrderingInformation x, IOrderingInformation y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(IOrderingInformation obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }

        private static void PopulateFromEntries(object viewModelOrView, string group, object commandParameter, Dictionary<IOrderingInformation, MenuItem> entries)
        {
            // Command attributes are read with inheritance and menu attributes without, so
            // overridden properties only pick up inherited command entries.
            foreach (var property in viewModelOrView.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty))
            {
                PopulateFromNewEntries(viewModelOrView, group, commandParameter, property, entries);
                PopulateFromAddEntries(viewModelOrView, group, property, entries);
            }
        }

        private static void SetupContextMenu(ContextMenu contextMenu, Dictionary<IOrderingInformation, MenuItem> entries)
        {
            foreach (var thisCommand in entriesOrderedByOrder(entries))
            {
                contextMenu.Items.Add(entries[thisCommand]);
            }
        }

        private static IOrderedEnumerable<IOrderingInformation> entriesOrderedByOrder(Dictionary<IOrderingInformation, MenuItem> entries)
        {
            // OrderBy is stable, so equal orders keep the order the entries were found in.
            return entries.Keys.OrderBy(b => b.Order);
        }

        private static void PopulateFromNewEntries(object viewModelOrView, string group, object commandParameter, System.Reflection.PropertyInfo property, Dictionary<IOrderingInformation, MenuItem> entries)
        {
            foreach (CommandInformationAttribute attribute in property.GetCustomAttributes(typeof(CommandInformationAttribute), true))
            {
                // A null group takes every attribute; otherwise the match is exact and
                // case-sensitive.
                if ((group == null) || attribute.Group == group)
                {
                    // The property must return an ICommand or the cast throws.
                    entries[attribute] =
                        new MenuItem { Header = attribute.GetLocalizedMenuItem(), Command = (ICommand)property.GetValue(viewModelOrView), CommandParameter = commandParameter };
                }
            }
        }

        private static void PopulateFromAddEntries(object viewModelOrView, string group, System.Reflection.PropertyInfo property, Dictionary<IOrderingInformation, MenuItem> entries)
        {
            foreach (MenuInformationAttribute attribute in property.GetCustomAttributes(typeof(MenuInformationAttribute), false))
            {
                if ((group == null) || (attribute.Group == group))
                {
                    // The property must return a MenuItem, added as is; the command parameter is
                    // not applied to it.
                    entries[attribute] = (MenuItem)property.GetValue(viewModelOrView);
                }
            }
        }
    }
}
