using System;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    /// <summary>
    /// Manages port templates for the library manager.
    /// </summary>
    public class PortTemplateManager : ILibraryTypeManager
    {
        /// <summary>
        /// Gets the name of the user friendly.
        /// </summary>
        /// <value>
        /// The name of the user friendly.
        /// </value>
        public string UserFriendlyName => "Port";

        /// <summary>
        /// Creates the specified library.
        /// </summary>
        /// <param name="library">The library.</param>
        /// <param name="newName">The new name.</param>
        /// <returns></returns>
        public ISimObject Create(ILibrary library, string newName)
        {
            var model = new PortType(library, newName);
            model.SetIcon("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n            <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" Stretch=\"Uniform\">\r\n\t            <Canvas Width=\"100\" Height=\"100\">\r\n\t\t            <Path StrokeThickness=\"5\" Stroke=\"#ff000000\" StrokeMiterLimit=\"1.0\" Data=\" M 50,2.5 L 97.5,50 L 50,97.5 L 2.5,50 Z\">\r\n\t\t\t            <Path.Fill>\r\n\t\t\t\t            <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"100.000,-166.276\" EndPoint=\"100.000,-33.697\">\r\n\t\t\t\t\t            <LinearGradientBrush.GradientStops>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"0.00\" Color=\"#ff57585a\"/>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"0.53\" Color=\"#ffffffff\"/>\r\n\t\t\t\t\t\t            <GradientStop Offset=\"1.00\" Color=\"#ff57585a\"/>\r\n\t\t\t\t\t            </LinearGradientBrush.GradientStops>\r\n\t\t\t\t\t            <LinearGradientBrush.Transform>\r\n\t\t\t\t\t\t            <MatrixTransform Matrix=\"1.000,0.000,-0.000,-1.000,-53.750,-53.750\" />\r\n\t\t\t\t\t            </LinearGradientBrush.Transform>\r\n\t\t\t\t            </LinearGradientBrush>\r\n\t\t\t            </Path.Fill>\r\n\t\t            </Path>\r\n\t\t            <TextBlock  Width=\"60\" Height=\"60\" Canvas.Left=\"33\" Canvas.Top=\"18\" FontFamily=\"Arial\" FontSize=\"60\" FontStyle=\"normal\" FontWeight=\"SemiBold\" Foreground=\"#FF000000\" TextWrapping=\"Wrap\">P</TextBlock>\r\n\t            </Canvas>\r\n            </Viewbox>");
            return model;
        }

        /// <summary>
        /// Return the Default name from which Libraries items are created.
        /// </summary>
        /// <value>
        /// The yet unnamed has this name.
        /// </value>
        public string DefaultName => "Port";

        /// <summary>
        /// Duplicates the specified library.
        /// </summary>
        /// <param name="library">The library.</param>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public ISimObject Duplicate(ILibrary library, ISimObject source)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Removes the item.
        /// </summary>
        /// <param name="itemMsg">The item MSG.</param>
        /// <param name="library">The library.</param>
        /// <param name="item">The item.</param>
        /// <exception cref="System.NotImplementedException"></exception>
        public void RemoveItem(ItemMsg itemMsg, ILibrary library, ISimObject item)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Validates the model.
        /// </summary>
        /// <param name="itemMsg">The item message.</param>
        /// <param name="libraryItem">The library item.</param>
        /// <param name="isCopyNotInstantiate">if set to <c>true</c> [is copy not instantiate].</param>
        /// <exception cref="System.NotImplementedException"></exception>
        public void ValidateModel(ItemMsg itemMsg, ISimObject libraryItem, bool isCopyNotInstantiate)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Updates the item.
        /// </summary>
        /// <param name="work">The work.</param>
        /// <param name="itemMsg">The item message.</param>
        /// <param name="library">The library.</param>
        /// <param name="item">The item.</param>
        /// <exception cref="System.NotImplementedException"></exception>
        public void UpdateItem(UnitOfWorkMsg work, ItemMsg itemMsg, ILibrary library, ISimObject item)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Updates the reference.
        /// </summary>
        /// <param name="library">The library.</param>
        /// <param name="child">The child.</param>
        /// <param name="reason">The reason.</param>
        /// <exception cref="System.NotImplementedException"></exception>
        public void UpdateReference(ILibrary library, ISimObject child, SimulationReferenceSupport.PropagationReason reason)
        {
            throw new NotImplementedException();
        }
    }
}
