/*
 * Shows the user profile view model, resolved from the dependency container, and opens a popup
 * from the profile button. The placement callback starts the popup directly under the button with
 * their left edges aligned. It then uses the Window from the container to flip the popup: it lines
 * up right edges when the popup would cross the window's right side, and moves above the button
 * when it would cross the bottom. If no Window is resolved, the popup stays below.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Ixvoto.Utilities;
using System.Diagnostics.CodeAnalysis;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Connect;

namespace SimCentral.Client.View.Connect
{
    [ExcludeFromCodeCoverage]
    public partial class UserProfilePanelView : UserControl
    {             
        public UserProfilePanelView()
        {
            this.InitializeComponent();
            DataContext = DependencyContainer.ServiceProvider.GetService<UserProfilePanelViewModel>(DependencyContainer.ServiceProvider.Instance);
        }

        private void ShowProfileButton_Click(object sender, RoutedEventArgs e)
        {
            ProfilePopup.IsOpen = true;
        }


        private CustomPopupPlacement[] ProfilePopup_CustomPopupPlacementCallback(Size popupSize, Size targetSize, Point offset)
        {
            double xOffset = 0;
            double yOffset = targetSize.Height;

            // See if window fits correctly (and adjust offset)
            // Checks to see if we can grow to the left.
            Window window = DependencyContainer.ServiceProvider.GetService<Window>(DependencyContainer.ServiceProvider.Instance);
            if (window != null)
            {
                Button button = this.UserProfileButton;
                GeneralTransform transform = button.TransformToAncestor(window);
                Point topLeft = transform.Transform(new Point(0, 0));

                double availableSpaceToWidth = window.ActualWidth - topLeft.X;
                double availableSpaceToHeight = window.ActualHeight - (topLeft.Y + targetSize.Height);

                // Example: a 40×30 button whose left edge is at x=900 in a 1000-wide window leaves
                // 100; a 200-wide popup does not fit, so xOffset = 40 − 200 = −160 and the right
                // edges line up.
                if (popupSize.Width > availableSpaceToWidth)
                {
                    xOffset = targetSize.Width - popupSize.Width;
                }

                if (popupSize.Height > availableSpaceToHeight)
                {
                    yOffset = -popupSize.Height;
                }
            }

            CustomPopupPlacement placment = new CustomPopupPlacement(new Point(xOffset, yOffset), PopupPrimaryAxis.None);

            return new CustomPopupPlacement[] { placment };
        }        
    }
}
