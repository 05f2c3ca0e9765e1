using System.ComponentModel;
using Moq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shell.ViewModel;
using SimCentral.Client.ViewModel.Factory;
using Xunit;

namespace SimCentral.Client.Shell.Tests
{
    /// <summary>
    /// The start page (the main layout's templates tab): shown at launch when the home page is chosen, closed by
    /// its tab's close button and shown again by New when no default template is set.
    /// </summary>
    public class StartPageTests
    {
        [Fact]
        public void AClosedStartPageIsShownAgainByNew()
        {
            var model = new Mock<IClientDataModel> { DefaultValue = DefaultValue.Mock };
            var active = false;
            model.SetupGet(m => m.ActivateSimulationTemplate).Returns(() => active);
            // As the data model's SetProperty: a change is raised only when the value differs.
            model.SetupSet(m => m.ActivateSimulationTemplate = It.IsAny<bool>()).Callback<bool>(value =>
            {
                if (value == active) return;
                active = value;
                model.Raise(m => m.PropertyChanged += null, new PropertyChangedEventArgs(nameof(IClientDataModel.ActivateSimulationTemplate)));
            });
            model.SetupGet(m => m.DefaultSimulationTemplate).Returns((SimulationTemplate)null);
            model.SetupGet(m => m.Preferences.IsHomePageChecked).Returns(true);
            var layout = new MainLayoutViewModel(model.Object, new Mock<ILibraryViewFactory>().Object);

            layout.CloseSimulationTemplateTabCommand.Execute(null);
            Assert.Empty(layout.SimulationTemplatesTabViewModels);
            layout.NewCommand.Execute(null);

            Assert.True(Assert.Single(layout.SimulationTemplatesTabViewModels).IsSelected);
        }
    }
}
