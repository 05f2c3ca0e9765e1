namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://archestra.services.common.data/20111111")]
    public class ValueArray : object, System.ComponentModel.INotifyPropertyChanged, System.IComparable {
        
        private ValueCollection itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("Item", Order=0)]
        public ValueCollection Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
                this.RaisePropertyChanged();
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberNameAttribute()] string propertyName = null) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        public int CompareTo(object obj) {
            int cmpValue = 0;
            if ((obj is ValueArray)) {
                ValueArray comparedArray = obj as ValueArray;
                if (((this.Item != null) 
                            && (comparedArray.Item != null))) {
                    if ((this.Item.Count == comparedArray.Item.Count)) {
                        for (int i = 0; (i < this.Item.Count); i++) {
                            Value first = this.Item[i];
                            Value second = comparedArray.Item[i];
                            cmpValue = first.CompareTo(second);
                            if ((cmpValue != 0)) {
                                break;
                            }
                        }
                    }
                    else if ((this.Item.Count > comparedArray.Item.Count)) {
                        cmpValue = 1;
                    }
                    else {
                        cmpValue = -1;
                    }
                }
                else if (((this.Item == null) 
                            && (comparedArray.Item != null))) {
                    cmpValue = -1;
                }
                else if (((this.Item != null) 
                            && (comparedArray.Item == null))) {
                    cmpValue = 1;
                }
            }
            return cmpValue;
        }
    }
}
