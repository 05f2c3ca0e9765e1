using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts
{
    [Serializable]
    [GeneratedCode("System.Xml", "4.0.30319.18408")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "urn:data.browse.asb.iom:3")]
    [XmlRoot(Namespace = "urn:data.browse.asb.iom:3", IsNullable = true)]
    public class SortProperty : INotifyPropertyChanged
    {
        private bool ascendingField;

        private string propertyNameField;

        [XmlElement(Order = 0)]
        public virtual bool Ascending
        {
            get
            {
                return ascendingField;
            }
            set
            {
                ascendingField = value;
                RaisePropertyChanged();
            }
        }

        [XmlElement(Order = 1)]
        public virtual string PropertyName
        {
            get
            {
                return propertyNameField;
            }
            set
            {
                propertyNameField = value;
                RaisePropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
