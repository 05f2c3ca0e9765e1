/*
 * Profile configuration view that, after building its XAML, registers itself with the help-page
 * router under the "ProfileWindowView" key, the same key its HelpReferenceMapping attribute maps.
 */
using System.Windows;
using System.Windows.Controls;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.View.Helpers;

namespace SimCentral.Client.Shell.View
{
  /// <summary>
  /// Interaction logic for ProfileWindowView.xaml
  /// </summary>
  [HelpReferenceMapping("ProfileWindowView", "#540062", "Configure a Profile")]
  public partial class ProfileWindowView : UserControl
  {
    public ProfileWindowView()
    {
      InitializeComponent();
      NextGenHelpPageRouting.SetHelpPage(this, "ProfileWindowView");
    }
  }
}
