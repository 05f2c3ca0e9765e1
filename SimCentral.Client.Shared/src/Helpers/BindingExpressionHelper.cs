using Infragistics.Windows.Editors;
using Ixvoto.Utilities.DependencyContainer;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Syncfusion.Windows.Diagram;

namespace SimCentral.Client.Shared.Helpers
{
	/// <summary>
	/// This helper has been introduced in order the resolve issue SC-19434: Object properties can be edited to be invalid resulting in data corruption
	/// 
	/// this exposes all the validated text boxes and text editors in the application so that they can be
	/// have the IsValid property set to false from outside of the defintion of the context itself.
	/// 
	/// In particular the introduction of client/server closed communications in 1.8 accounts for the addition of the functionality. 
	/// </summary>
	public static class BindingExpressionHelper
	{
		/// <summary>
		/// the map of all of the available input objects that have a has a bounded property that can be set to Invalid state (setting 
		/// binding expression to be invalid) dynamically
		/// </summary>
		private static readonly Dictionary<string, DependencyObject> inputObjectsMap = new Dictionary<string, DependencyObject>();

		/// <summary>
		/// registers a dependencyobject of the class that has a bounded property that can be set to Invalid state (setting 
		/// binding expression to be invalid) dynamically
		/// </summary>
		/// <param name="control">the dependencyobject object</param>
		public static void RegisterDependencyObject(this Control control)
		{
			// Keyed by Uid, so controls without a distinct Uid share one entry and only the first
			// registered is kept.
			if (!inputObjectsMap.ContainsKey(control.Uid))
			{
				inputObjectsMap.Add(control.Uid, control);
			}
		}

		public static void UnregisterDependencyObject(string uId)
		{
			inputObjectsMap.Remove(uId);
		}

		/// <summary>
		/// set the validation error message on the object
		/// </summary>
		/// <param name="key">the pseudo identifier of the input object</param>
		/// <param name="message">teh message</param>
		/// <param name="forceUndo">flag to indicate whether to revert the validity error or not </param>
		public static void ValidateText(this string key, string message, bool forceUndo = false)
		{
			if (inputObjectsMap.TryGetValue(key, out var dependencyObject))
			{
				if(!string.IsNullOrWhiteSpace(message))
				{
					ValidateControl(dependencyObject, message, forceUndo);
				}

				// The whole map is cleared after any hit, even when the message is blank, so every
				// control must register again before the next call.
				inputObjectsMap.Clear();
			}
		}

		private static void ValidateControl(DependencyObject dependencyObject, string message, bool forceUndo)
		{
			if (dependencyObject is TextBox textBox)
			{
				SetValidationError(message, textBox, TextBox.TextProperty);

				if (forceUndo)
				{
					// The undo runs after marking invalid so the text reverts while the error
					// stays shown.
					textBox.Undo();
				}

				textBox.SelectAll();
				textBox.Focus();
			}
			else if (dependencyObject is ValueEditor valueEditor)
			{
				SetValidationError(message, valueEditor, ValueEditor.ValueProperty);
				valueEditor.StartEditMode();
				((ISupportsSelectableText)valueEditor).SelectAll();
			}
			else if (dependencyObject is LabelEditor labelEditor)
			{
				SetValidationError(message, dependencyObject, LabelEditor.LabelProperty);
			}
		}

		/// <summary>
		/// set a validation error on the text editor user control
		/// </summary>
		/// <param name="message">the message</param>
		/// <param name="xamTextEditor">the editor user control</param>
		/// <param name="dependencyProperty"> dependency property of the underlying editor</param>
		public static void ValidateValueEditor(string message, ValueEditor xamTextEditor, DependencyProperty dependencyProperty)
		{
			SetValidationError(message, xamTextEditor, dependencyProperty);

			if (xamTextEditor.IsFocusWithin)
			{
				xamTextEditor.StartEditMode();
			}

			((ISupportsSelectableText)xamTextEditor).SelectAll();

			inputObjectsMap.Clear();
		}

		/// <summary>
		/// Clear the invalid error explicitely
		///  </summary>
		/// <param name="dependencyObject">the valuee editor</param>
		/// <param name="dependencyProperty">the dependency property</param>
		public static void ClearInvalid(this DependencyObject dependencyObject, DependencyProperty dependencyProperty)
		{
			if (dependencyObject is ValueEditor)
			{
				Validation.ClearInvalid(BindingOperations.GetBindingExpressionBase(dependencyObject, dependencyProperty));
			}
		}

		/// <summary>
		/// Set binding validation error tool tip
		/// </summary>
		/// <param name="message">validation error message</param>
		/// <param name="dependencyObject">the datacontext</param>
		/// <param name="dependencyProperty">the dependency property</param>
		private static void SetValidationError(string message, DependencyObject dependencyObject, DependencyProperty dependencyProperty)
		{
			var bindingExpression = BindingOperations.GetBindingExpression(dependencyObject, dependencyProperty);
			BindingExpressionBase bindingExpressionBase = BindingOperations.GetBindingExpressionBase(dependencyObject, dependencyProperty);
			ValidationError validationError = new ValidationError(new RenameSimObjectValidationRule(),
																	bindingExpression)
			{
				ErrorContent = message
			};
			// MarkInvalid shows the message as a validation error without the value failing a real
			// rule.
			Validation.MarkInvalid(bindingExpressionBase, validationError);
		}

		public static void ClearInvalid(string key)
		{
			// Nothing is cleared when the key is not registered, including
			// after ValidateText cleared the map.
			if (!inputObjectsMap.TryGetValue(key, out DependencyObject dependencyObject))
			{
				return;
			}

			if (dependencyObject is ValueEditor)
			{
				Validation.ClearInvalid(BindingOperations.GetBindingExpressionBase(dependencyObject, ValueEditor.ValueProperty));
			}
		}
	}
}
