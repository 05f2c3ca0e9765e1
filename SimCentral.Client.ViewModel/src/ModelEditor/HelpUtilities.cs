namespace SimCentral.Client.ViewModel.ModelEditor
{
    using Infragistics.Windows.DockManager;
    using Ixvoto.Utilities;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.ViewModel.Factory;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows;

    /// <summary>
    /// View model class for Help
    /// </summary>
    [Export(typeof(IHelpUtilities))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HelpUtilities : IHelpUtilities
    {
        /// <summary>
        /// Null instance of IHelpView interface. This is only maintained
        /// because the actual help view pane can be null at times. To ensure this
        /// returned View is not null, we need to keep a reference of an empty view.
        /// This is not exposed to anyone
        /// </summary>
        private static readonly IHelpView EmptyView = new EmptyHelpView();

        /// <summary>
        /// This is the base 64 encoded ZIP content of empty help file
        /// </summary>
        private const string EmptyRtfZipString = "H4sIAAAAAAAEAK2ZW28kR3KF3/tXzKNtGIO8X6CntXwFLGMhy96XfsnrsFccktvdlGQI+9/9Zd+L7CI55LYgTndVRlRmxIkTJ7N+X663XS7T3Wa1+1Mevkhl1fKxcLG23rW0Li7HN7HcbDc3/fa+3IyLav8zr/Yjdj9q3t2zZv/zZnUYuvh92e/vttt8yxexxKiuln19/zXdLXu5SetN23L5Yf0X9dPqa9t8+q/266cfx+1Pf2qbbVvffffX4UNeN5VOXjf+t3VrP+9N1Zypum760+N6b6jnDPV1w7/731Xb3iUutr/fezAzHryf8fDvLa/brwdrO2cdZqz/sE55VQ7WbsY6uOvW/5Rut6uyt/XXbZUw122//79DyMKMoZ6Z8vf/sreLR7vNr6vN5iky/rBepdsneBDXLU6A2NtcwEDKOQt1aXHKvlRz4/Xl+OdJl3rG8Jj1g+Ek19LMGYWJ0STF0s4YHXO8N7rMrHTXTU6p3ZucEir9zHg9mdcxj7dk9c/36+UgD/GBcp/4+UDtT/y8mwgmXj7OChN3H6OIiauP8cXE1UfIY+Lo3Uwy8fJeWqn5wsnLHPNDuv3yCHbut/SuKRgvvczyjopX/Fyxn2UheW0eF1CeeJnjpmN+pl4uszNxM8NUp+xM3ZxyM/ExA+BDWP/4w+ruy3+u/ueFiM7BVrupiyumJ5h+va84f/Jw+cN/v55PP+NCqvDEyRXjMGd8yObFDOYyGWddqKcuTnx06UCJOQcHLFw4mMOBkjM+jkC48HEVBErNOdBPo3iqzZvVhf0MqR5A9H36mmkz0yxO7OdY9FhVRw8XWZjYz2Hw2BqO9qcUTKzn2PLYEo7Wz1vBxM0MV56K+ujmMo0TB3M0eSzno4NTDifW8RWSPVkfEpgvjPUHev3Ezwd6/cTPu3v9xMvHe/3E3cd6/cTVx3r9xNVHev3E0bt7/cTLe3s9gmF1d3Qyg+U3Ss+THzMD6zdKz7OfWVi/QXqevcyC+luk59ndHLrfLD3PrmaR/VbpeXY1h+w3Ss+zoxlcv0l6nr3MgfoN0vPs5ITpd0jPs5cZAfuK9DzZ29e2zC9Jz7OXOQH7Jul5djOjYN8gPc8+XlYNs9Lz7GAOtrPS82x6gums9MS23Ny/8PQ59XopPfdOrhjP6tYL6XmYwVwm59WreuriUnqeHcxq1wvpeXAwhwM3J18vpefBx1UQuFntqp9G8VJ6nu1ngHiSnrcrVM8z6Xm2nzvtOUvPvYep9Dzbzx38nKXn3v5Sep6t506AztJzb31Vep7dzJwKXUjPvZsn0vPsYO6Y6Cw99w4upefZeoYfL6TnwfosPc/G33x2eGntv/kccWL9jWeKE9v3ni9OnLznrHHi4D3njhMH334GOTH/xvPIie03nE0O43J/e7/e5tvvFst1q2L5haTeiWW+fWziyjVl7eQqv1+8fvAxfl7z8uT609FzXuaeuvdCq5hcHa3jpesH7+PnNS9Prj8dPefl2VNlVIc7fNndieq7XQ7+Yfml3bV12t6vP/3HXV+nL6sNwNj86Y//aj7/8315/NrutpvPP67KzU/tt+3xyucft/3zL9J8lv/4afz9rIQ08rMU0pLc8ZJqm7JXYvnLqv2af948yOXdfflt88Dl28b3x1W5//qQtsuHtK7Lh9u0ulvebtf8Wv7ldrlJSojl5lYBx83t18fbLYWd0uP2fpnqnx832/Xqy812+euqlu3tsFlt04NYLFPe3N3f/7K+5cfvy/X2ttyAwo1cpnGgn7JYppUYz9lfF8vxXoyb+74z3pntfyBExsu1Q0NaLMuX9aoud3Au6bb9JpldKuXu/q4tcVrSA742+38eH8Syfc33ENlGqSXPW319WAvWvHl8aOvNY17eP25vGX+T6niTt1793I7/cuHxduf2F5bDyvY52t60r62mbfpkhclCCyOSOH1c1LUYY1qL2nnnlRdyXD/+K7IQsghhu1fOuuK16qqdvoukZGB0SORQvPJZnL+2nnPuuujug6uuKOGdg0a9dtF113RVSkvVtFBKCR7WnOa64W5zftz10J1zqurAyK6bLnY3KSe92fvAV3DRizHN/VMW4+IwdsEb/hM6sZrOwDHUMkQyuLnud4/cGznnxtrHPXO4q4jTGAO9u8xf76zqWmmCq506ROraRBbM9YWZKsEeJY6H/60miffxidiysXN94bQfLoaheducnzuZ+FBj0tipEQVvdqkxh4kSlaffF/sfhpmSyV3ovFKHVQxnJrq9E7X7Jsc1tcuv6vMZ1u0I7hMMwxncJjWnZFHhCMJQ9mMGssf/L834xQl/E/4vq6CWYqpoLJk6M6LJlKOosWYjpS+O76q1WnKs5MeUkkwgHsKFIHpgvQRBthJVLoF6tCbXtnvNXxuFEVJLRSYbnCqSQAUtXLFZOYNvs7A5B1sLJSh1ChXXsoDJ4kqTpUrbyLUyVaNnmy9KErpubLchkn4tWXgdWNRc8IlnB59LJik5Nx9VCuSpyGZrIlqxJ8+cfaqhx0AG+H8RS38xX9rVWiHT5A/3yomUXkzXJUm9lLrFLnfvZLHzJxBDkpgKVcT8bBMpBzOSmI1qoM6kKLP2tRpKWJJSE2XiiW1hQnKJkvGadipJIhGLVljqqEkKrjbhu/ZJl5qBfi21lZAUrhsP0sZaUUXJPDzpTv0VYZRPWQfvdPWxeRlZuGqdnJMruLUp7ooQVZBNh0XpLlG8TGCc+PcE3EIUEZxJFZmUlSmFDPJC9t6CLt14eBDZlhgcCTe+F5P4zfY1CFYDHkOLwoPV6IqUNSgRNXBWnceaai0yUvSquN4tRCR0KN6ransnQqxFvoSJ2CPxq05Y4cYtr+SuiKV7awmPfnIu28V7Mt6qZSWhS629DJ2YUgsQUleaEvTOWCNiJhsKRcNTKTQZSJEe/EXgfKBmZaujcilDYYsHIzYRfsINOLutg/4sq4qkopnE9541UeIByvZmVO0xmiKV4fk2UtUjsplctBqzbN7H2kzPPfXxIHil+5ajp/58K6Uyt8ikRFrAFTyWP1k0pWqR9PzGJrxkaAcZFqvLGnZwsRTB/AfGVHWQfqTJ7PJhc0l2dGqpQYQUJepMjI1uSepqDNVPcsAUHlNSRYSeERvZ2WL9osdODhJCIBrRlRUt4bQa61lFlTJnypVm07rLRVndq0vFhdohqdQMcA60S6MVjZgbSFZDYgqNT/OQ0oJE6ZixiATltwSB5ZQt/CKLJESkoI4W1hShHp0w9OC0JhBB1hyhRWM8lUjYtHI4A/kUbRvl5YG4rwQw1i5i1KULC1lGVAHMKLXtNWGUEqaG2ZlUmg0C2geunSrytdWFwmWEp6n7miBPVl2asS2nxoQBG+Mi3cIBjZ5LCUFHwh2q1QqdWwQF7Fy21dcACYusKwUCBCF/5gMAKa2WfU4Ud1CSTPdAikAV2+WkF9WnkumkVglGdnJIPafkxx5FJsoRNjZQWACtFfGFK8hIqSRzU3Qm64hshTac0zkjeBkOeFEJ1Qbf4dzkM/FQBpYgicVBWexoh4hJOsuFgWKskDKRuGwEqNY4MoH0F60laWS8JcbGQ9W5yaG6RPV2BA7eHZFMMC4xoSzzkHpClZLxSZZbNNEoip4WZIlWQU6Z6GFhbncp0YRElRrg4VYnXCWjITCvDVsiCoTWCdaLL0zej4qqiS5nQGAnz244pLwYQFw7rblI0WlfyVoyraOGy1XMpveONZChKgeTIs1kJwuU88IK5ZrMeNC9t27puR1WEDRmk3HbVImtlx5bLjwEetadOUAUBU1stNVadLAoKbmAKIuITBoQ7FCZQcikGVgmn0gvhYHuKEnDxKPRo57tosYmbJWj8wuNBofgR+0JmC4FmpPSeJZ0ezBThu4k27JTGiqVMU8PRUModDFbFeNYCwiqFjLKVEYCsKBDNuCDYuCbziH0znzBGnyyoK/ZWqEP5XLMNgWQqxS8QtJCNzREL03QYexSfd3pS+bmA90jwlsGyvMdHlIBAWRaoPnC+Ka0SrNDQTGjQQLsxGWQhCDLSi2nqFiEC90vRHPMny4Jyo0WLQAfGiWcR+HSxhSk1bVIsrmMRMoJ0mcZIy4+i4DaImTNUAaWZpcpkCi6iYNRZKbFWMmtlBNr8sISkj4EFN3JSZ5Y8gJWkXTKRKXQYvZuRzg8UQ6F59A70RHwn/bQgqTEW6K1Z+GIbh1km4iuV2EHixSIEK2yARwYORITi5zrxYGSoeCLZU1ID0NgCKtYUOxIP4EWQTPyXEstJhlj8VRQr6gaGUmv621wrUYZEExvO2qj0cVTB1J8oT1oBTc3Ohf11uyoGCkhK4iHByMkUKSUsSGPEqhVLtXu/QL1ygI7Akol35FNFaahTil9lhPpmCEmCpImywJhSzwWZwA7OsYNHqD7EcBeCDt7/4RaHMyEqEJu2kHjtoqgC+Ik0qditF3WCAEPiKS4gDcpWgAG3ALpQo8gZKkK2hhlQrapyJFHeA39gLoqcA66GU8Dv9BOBCwy0s7o1AR2EFBAN6cG2FxFqBXUH1LKFuMMuaZvDKme4mCnRbQVRGSmlhXt02SMIPJE4n1zzJHlaJsGHC0VIgaVwGU2abQexEEf6RXFBd3CixkOGNkLCYFuBG2jeWCRGG9sInHaIQZof56/YN/GhR8Xa8uKroNqBkwWORGrQUzSbbKNXsEAOcJ9bQSO8kL+tVK9jvTOyES0JoEaNi8wfWT5bOihXa3KUC6FpWSQlzrcSrkFP/Y4RAtpSwRYMfv9KNmv9ZFSRGOsEQUDl0KtUBoQ8CagCdi0gq5AJUqfRrHHXK2HliE6ZkMnGkmDP1Ub+REFNQ2pUKi06hDGoYGmQoBiDPByA0veLPzAANqqO0seh2BHWwfEXQdLZK/0lGHOOMg0U2Y0ByQK+OJ3csQlw86FJTbkA/uD8Vh0laq594QI6nC1N8WizjotWbF7KqhysB40CG8LypmloVOgDePghhbpWmOTCLUGKoAuF1k9IA4EQg5Il8RiRtOHkwlBRj8hU3Kg5ulpEv5Tuy2zTxF5M3YeFAmSEHNFxRAukImCTcWmBd/JUYyDzksvQISiiN3Qh9AtrMSh6dgSKGwq1EyJFrhobCEpCzo4rZPdG2wj2BbSzySIhByaaUMz0vYQABKtK8mrNnAbBIx2QysTV+dgQlCLJkwVLFc6c6QIOnwch9C2oF7YQKnTITsB5w+M1Tv7+54deEqKrgl3EnlAvm++MMVgeLosBU7BtSpboimp6AJNCSWIMsXV4NMF+LdFali2UrICr84HAOVZNOFnbfAWU0CkVO0szEcTIx/NIV37S1uYYKnGsUVX+1tjy7PbwujDGVtGmfZxSGX2hytwx+E8yGvy/4FDh/FJcLihPSKrxpmDowmNXk/4kofLUPcUUXJhgexkY+Ep8AjrGbob3Y4YsWyrkdASTc9GMrNMggFJwDboPkcQHPDMfhAYoojN8eiM6COpxr6QCgKvZbfhGd2B8mOHWtTuGsaI0I6wqwvyxh4yEzx4Er/jjCEi0ce22sH/9FZcBUCHLsnMA7nKLn40Cih9VNSoU7oQm42AjNdwO6IazLFbyiSUbh3BLEof2uxjYzJEAlQ+zlU6GCjsziFKpC/dpJjMljiw3wpwDWBGaLQ2NsIaKoMhmmTvjOLCk2WXnpGGgy6BBD1kbN3pwJa5Av7YlchDN0MMOvdGmaIrJcaRWqdYYLpqFyKj9KodSrQjyQfGEmkZ4ivuIIY4IG7iW49yX/scT1AW03Pey0e+dsC2u3Vxvjb3cYdDneub9cXrh2+vTeqlU6S5D2JP7Se1+NgR0/SE6bWpXjvc2J0TSvfCXBNEMxvA6ycfr03kkqJ2E7jkqLkPu/g4/t3z12v0tZvCYZ27j93/bw9PKu0Iaiawf4Wxe9m3KeNFxtf08LC6+/LpI68O0Czo/v2rA6zpyLvsjb9leNgfv9N4mPf+5YKobKJoP5reST5J1QKiEMf3CrvXConbf6tTe7ZWbmySd1PeLfLiqH6Md5E2sVsfBnr/4OIPx+U4C4dr4/BDnsap0zh1GqdO43bXdu809D5/Bx+TK+cxi8Ml9WzQc0f62Rj9bIx5NsY8G2Mvxyz2l54Ncs8cud2YQMBHQPM+Tcdfu3tu7InMdMSTa4wDCePt8/8DrfdQJG43AAA=";

        /// <summary>
        /// Database access services
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// Display message service that displays a message window to the user
        /// </summary>
        private readonly IDisplayMessageService displayMessageService;

        /// <summary>
        /// Lazy loaded pane manager services
        /// </summary>
        private readonly Lazy<IPaneManagerServices> paneManagerServices;

        /// <summary>
        /// Initializes a new instance of the HelpUtilities class.
        /// </summary>
        /// <param name="clientDataModel">Instance of IClientDataModel that provides
        /// the common set of methods that allow clients to access and modify the
        /// properties of the various NextGen runtime model elements.</param>
        /// <param name="paneManagerServices">PaneManager services used to display
        /// various views in the content panes</param>
        /// <param name="displayMessageService">Display message service that displays a message window to the user</param>
        [ImportingConstructor]
        public HelpUtilities(
            IClientDataModel clientDataModel,
            Lazy<IPaneManagerServices> paneManagerServices,
            IDisplayMessageService displayMessageService)
        {
            // The pane manager stays lazy so it is only created the first time a pane is needed.
            this.paneManagerServices = paneManagerServices;
            this.clientDataModel = clientDataModel;
            this.displayMessageService = displayMessageService;
        }

        #region IHelpUtilities Overrides
        /// <summary>
        /// Gets the help view
        /// </summary>
        public IHelpView View
        {
            get
            {
                if (this.paneManagerServices.Value.HelpViewPane is null)
                {
                    return EmptyView;
                }

                return this.paneManagerServices.Value.HelpViewPane.Content as IHelpView;
            }
        }

        /// <summary>
        /// Gets the default empty rich textual content
        /// </summary>
        public IEnumerable<byte> EmptyContent
        {
            get
            {
                // The embedded content is decoded again on every access, so each caller gets its
                // own sequence.
                return RtfZipFormatUtilities.ReadContent(EmptyRtfZipString);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user has the permission to edit the library help.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                // A null SelectedRole means no editing permission.
                return this.clientDataModel.SelectedRole != null && this.clientDataModel.SelectedRole.CanEditLibraryHelp;
            }
        }

        /// <summary>
        /// Displays the help for the specified simobject
        /// </summary>
        /// <param name="simObject">Model block simobject</param>
        public void DisplayHelp(ISimObject simObject)
        {
            // The object must implement IHelpContainer; any other ISimObject makes this cast
            // throw.
            IHelpContainer helpContainer = (IHelpContainer)simObject;
            if (helpContainer.HelpInstance is null)
            {
                // Loading with null gives the container a help instance, so the view model below
                // always receives one.
                helpContainer.LoadHelpObject(null);
            }

            // Always enable the help view toggle here when we show a new help, else it will not
            // show the new help. This will also change the user preference
            this.clientDataModel.Preferences.IsHelpViewEnabled = true;

            ContentPane helpViewPane = this.paneManagerServices.Value.HelpViewPane;
            if (helpViewPane is not null)
            {
                // When the pane already shows an edited help, the view model decides whether the
                // user keeps editing.
                if (helpViewPane.DataContext is not null)
                {
                    // If help edit mode is ongoing and the help is also of the same part type then,
                    // show a message stating that changes will be lost
                    if (helpViewPane.DataContext is HelpViewModel helpViewModel &&
                        helpViewModel.CanContinueHelpContentEdit())
                    {
                        // The user chose to keep the ongoing edit, so the current view model is
                        // left in place and the new help is not shown.
                        return;
                    }
                }

                // Only reached when the pane exists; without a pane the call does nothing beyond
                // setting the preference.
                this.SetHelpViewDataContext(simObject, helpViewPane);
            }
        }

        /// <summary>
        /// Set the help view data context with needed content for viewing and editing
        /// </summary>
        /// <param name="simObject">Model block simobject</param>
        /// <param name="helpViewPane">Help view pane where help is to be shown</param>
        public void SetHelpViewDataContext(ISimObject simObject, FrameworkElement helpViewPane)
        {
            // Proceed to creating a new help view model as required
            HelpViewModel viewModel = new(this, ((IHelpContainer)simObject).HelpInstance, this.clientDataModel, this.displayMessageService, this.paneManagerServices.Value);
            // Load runs before the view model becomes the DataContext, so the pane's bindings
            // first see it already loaded.
            viewModel.Load();
            // The pane is made visible in case it was hidden before new help is assigned.
            helpViewPane.Visibility = Visibility.Visible;
            helpViewPane.DataContext = viewModel;
            // The pane's Uid follows the title of the help now shown.
            helpViewPane.Uid = viewModel.Title;
        }
        #endregion
    }
}
