namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public enum BindingType : int {
        
        Custom = 0,
        
        NetNamedPipe = 1,
        
        NetTcp = 2,
        
        BasicHttp = 3,
        
        WS2007FederationHttp = 4,
        
        WS2007Http = 5,
        
        WSDualHttp = 6,
        
        WSHttp = 7,
        
        Msmq = 8,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://archestra.services.common.data/20111111")]
    [System.Xml.Serialization.XmlRootAttribute("CryptographicHashAlgorithm", Namespace="http://archestra.services.common.data/20111111", IsNullable=false)]
    public enum CryptographicHashAlgorithm {
        
        MD5,
        
        RIPEMD160,
        
        SHA1,
        
        SHA256,
        
        SHA384,
        
        SHA512,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://archestra.services.common/20111111")]
    public interface IArchestrAService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://archestra.services.common/20111111/IArchestrAService/Connect", ReplyAction="http://archestra.services.common/20111111/IArchestrAService/ConnectResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ConnectResponse Connect(ConnectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://archestra.services.common/20111111/IArchestrAService/Connect", ReplyAction="http://archestra.services.common/20111111/IArchestrAService/ConnectResponse")]
        System.IAsyncResult BeginConnect(ConnectRequest request, System.AsyncCallback callback, object asyncState);
        
        ConnectResponse EndConnect(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://archestra.services.common/20111111/IArchestrAService/Renew", ReplyAction="http://archestra.services.common/20111111/IArchestrAService/RenewResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RenewResponse Renew(RenewRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://archestra.services.common/20111111/IArchestrAService/Renew", ReplyAction="http://archestra.services.common/20111111/IArchestrAService/RenewResponse")]
        System.IAsyncResult BeginRenew(RenewRequest request, System.AsyncCallback callback, object asyncState);
        
        RenewResponse EndRenew(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://archestra.services.common/20111111/IArchestrAService/AuthenticateMe")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void AuthenticateMe(AuthenticateMeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, AsyncPattern=true, Action="http://archestra.services.common/20111111/IArchestrAService/AuthenticateMe")]
        System.IAsyncResult BeginAuthenticateMe(AuthenticateMeRequest request, System.AsyncCallback callback, object asyncState);
        
        void EndAuthenticateMe(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://archestra.services.common/20111111/IArchestrAService/UpdateSystemAuthenticationConfi" +
            "guration")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void UpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, AsyncPattern=true, Action="http://archestra.services.common/20111111/IArchestrAService/UpdateSystemAuthenticationConfi" +
            "guration")]
        System.IAsyncResult BeginUpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request, System.AsyncCallback callback, object asyncState);
        
        void EndUpdateSystemAuthenticationConfiguration(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://archestra.services.common/20111111/IArchestrAService/Disconnect")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void Disconnect(DisconnectRequest request);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, AsyncPattern=true, Action="http://archestra.services.common/20111111/IArchestrAService/Disconnect")]
        System.IAsyncResult BeginDisconnect(DisconnectRequest request, System.AsyncCallback callback, object asyncState);
        
        void EndDisconnect(System.IAsyncResult result);
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://archestra.services.common.data/20111111")]
    [System.Xml.Serialization.XmlRootAttribute("SymmetricEncryptionAlgorithm", Namespace="http://archestra.services.common.data/20111111", IsNullable=false)]
    public enum SymmetricEncryptionAlgorithm {
        
        AES,
        
        DES,
        
        RC2,
        
        Rijndael,
        
        TripleDES,
    }
    
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false, Namespace="http://archestra.services.common.data/20111111")]
    public enum ValueDataType {
        
        TypeAnyUri,
        
        TypeBase64Binary,
        
        TypeBoolean,
        
        TypeByte,
        
        TypeChar,
        
        TypeDate,
        
        TypeDateTime,
        
        TypeDecimal,
        
        TypeDouble,
        
        TypeDuration,
        
        TypeFloat,
        
        TypeGDay,
        
        TypeGMonth,
        
        TypeGMonthDay,
        
        TypeGYear,
        
        TypeGYearMonth,
        
        TypeGuid,
        
        TypeHexBinary,
        
        TypeInt,
        
        TypeInteger,
        
        TypeLanguage,
        
        TypeLocalizedText,
        
        TypeLong,
        
        TypeNegativeInteger,
        
        TypeNonNegativeInteger,
        
        TypeNonPositiveInteger,
        
        TypeNormalizedString,
        
        TypePositiveInteger,
        
        TypeQName,
        
        TypeShort,
        
        TypeString,
        
        TypeTime,
        
        TypeToken,
        
        TypeUnsignedByte,
        
        TypeUnsignedInt,
        
        TypeUnsignedLong,
        
        TypeUnsignedShort,
        
        TypeValueArray,
    }
}
