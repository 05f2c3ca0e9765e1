/*
 * Declares the version-3 SOAP message contracts and XML data types for connecting, authenticating,
 * renewing, querying status and disconnecting. Requests on an open connection derive from
 * ConnectedRequest, which carries MessageInformation as a SOAP header, and responses derive from
 * ConnectedResponse, which adds an ArchestrAResult body member at Order 1, so members specific to
 * a response start at Order 2 or later. ArchestrAResult gathers outcomes: Create starts it
 * successful, AddErrorMessage and AddException mark it failed and append text, and Concatenate
 * merges another result into it. Connection lifetimes are held as TimeSpan but exchanged as
 * xs:duration strings, falling back to a configured default.
 */
using SimCentral.Client.IConfig.NuGet.ASB.Common.Collections;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Xml;
using System;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data
{
    [Serializable]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class ArchestrAResult
    {
        /// <summary>
        /// Defaults to false, so a result made with new rather than Create reads as failed until
        /// Success is set.
        /// </summary>
        private bool successField;

        /// <summary>
        /// Zero counts as not set: Concatenate only copies another code into a zero code.
        /// </summary>
        private ulong resultCodeField;

        private string locationField;

        /// <summary>
        /// The three message arrays stay null until a first message is appended; Append accepts a
        /// null target.
        /// </summary>
        private string[] successMessagesField;

        private string[] informationMessagesField;

        private string[] errorMessagesField;

        /// <summary>
        /// The Order values fix the element sequence: Success, ResultCode, Location, then success,
        /// information and error messages.
        /// </summary>
        [XmlElement(Order = 0)]
        public bool Success
        {
            get { return this.successField; }
            set { this.successField = value; }
        }

        [XmlElement(Order = 1)]
        public ulong ResultCode
        {
            get { return this.resultCodeField; }
            set { this.resultCodeField = value; }
        }

        [XmlElement(Order = 2)]
        public string Location
        {
            get { return this.locationField; }
            set { this.locationField = value; }
        }

        /// <summary>
        /// Naming the element on an array writes each string as its own repeated SuccessMessages
        /// element with no wrapper; a null array writes nothing.
        /// </summary>
        [XmlElement("SuccessMessages", Order = 3)]
        public string[] SuccessMessages
        {
            get { return this.successMessagesField; }
            set { this.successMessagesField = value; }
        }

        [XmlElement("InformationMessages", Order = 4)]
        public string[] InformationMessages
        {
            get { return this.informationMessagesField; }
            set { this.informationMessagesField = value; }
        }

        [XmlElement("ErrorMessages", Order = 5)]
        public string[] ErrorMessages
        {
            get { return this.errorMessagesField; }
            set { this.errorMessagesField = value; }
        }

        /// <summary>
        /// Create sets Success to true; location is optional and stays null when omitted.
        /// </summary>
        public static ArchestrAResult Create(string location = null)
        {
            return new ArchestrAResult { Success = true, Location = location };
        }

        /// <summary>
        /// Concatenate merges another result into this one; a null result changes nothing.
        /// </summary>
        public void Concatenate(ArchestrAResult result)
        {
            if (result == null)
            {
                return;
            }

            // Success only moves from true to false here, never back, so one failed part fails the
            // whole merge.
            if (!result.Success)
            {
                this.Success = false;
            }

            // The other result's messages go after this result's own, list by list, keeping their
            // order.
            this.ErrorMessages = Append(this.ErrorMessages, result.ErrorMessages);
            this.InformationMessages = Append(this.InformationMessages, result.InformationMessages);
            this.SuccessMessages = Append(this.SuccessMessages, result.SuccessMessages);
            // The first nonzero code wins: this 0 and other 5 gives 5, while this 3 and other 5
            // keeps 3.
            if (this.ResultCode == 0)
            {
                this.ResultCode = result.ResultCode;
            }
        }

        /// <summary>
        /// Marks the result failed even when message is null or empty, in which case no text is
        /// added.
        /// </summary>
        public void AddErrorMessage(string message, params object[] arguments)
        {
            this.Success = false;
            if (!string.IsNullOrEmpty(message))
            {
                // Append builds a new array one message longer, with the formatted text last.
                this.ErrorMessages = Append(this.ErrorMessages, new[] { Format(message, arguments) });
            }
        }

        /// <summary>
        /// Walks the exception chain outermost first and adds one error message per level, so an
        /// exception with one inner exception adds two; a null exception leaves the result
        /// unchanged.
        /// </summary>
        public void AddException(Exception exception)
        {
            for (; exception != null; exception = exception.InnerException)
            {
                // The setting is read on every level of the chain; when on, message, source and
                // stack trace are placed into an Exception element string through format
                // placeholders.
                if (ApplicationSettings.CollectStackTracesInResult)
                {
                    this.AddErrorMessage("<Exception><Message>{0}</Message><Source>{1}</Source><StackTrace>{2}</StackTrace></Exception>", exception.Message, exception.Source, exception.StackTrace);
                }
                else
                {
                    // Passed with no arguments, so Format returns the message as is and braces in
                    // exception text cannot break string.Format.
                    this.AddErrorMessage(exception.Message);
                }
            }
        }

        /// <summary>
        /// With null or no arguments the message is returned literally, so "{0}" stays as text;
        /// with arguments, ("Code {0}", 7) becomes "Code 7" under the current culture.
        /// </summary>
        private static string Format(string message, object[] arguments)
        {
            return arguments != null && arguments.Length > 0 ? string.Format(CultureInfo.CurrentCulture, message, arguments) : message;
        }

        /// <summary>
        /// A null message list returns target unchanged, which may itself be null; otherwise a new
        /// array holds target's entries first, then the messages, so a null target and ["a"] give
        /// ["a"].
        /// </summary>
        private static string[] Append(string[] target, IEnumerable<string> messages)
        {
            if (messages == null)
            {
                return target;
            }

            return (target ?? new string[0]).Concat(messages).ToArray();
        }
    }

    /// <summary>
    /// Derives from ServiceMessage rather than ConnectedRequest, so this message has no
    /// MessageInformation header; its body members run Order 0 to 4 inside a ConnectRequest
    /// wrapper.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConnectRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class ConnectRequest : ServiceMessage
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=0)]
        public Guid ConnectionId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=1)]
        public string SolutionName;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=2)]
        public string SecurityToken;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=3)]
        public PublicKey ConsumerPublicKey;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=4)]
        public CryptographicConfiguration CryptographicConfiguration;

        /// <summary>
        /// Parameterless constructor for the serializer; every field keeps its default.
        /// </summary>
        public ConnectRequest()
        {
        }

        public ConnectRequest(Guid connectionId, string solutionName, string securityToken, PublicKey consumerPublicKey, CryptographicConfiguration cryptographicConfiguration)
        {
            this.ConnectionId = connectionId;
            this.SolutionName = solutionName;
            this.SecurityToken = securityToken;
            this.ConsumerPublicKey = consumerPublicKey;
            this.CryptographicConfiguration = cryptographicConfiguration;
        }
    }

    /// <summary>
    /// The body member starts at Order 1, after anything the ConnectedRequest base contributes.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateMeRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class AuthenticateMeRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=1)]
        public AuthenticationData ConsumerAuthenticationData;

        public AuthenticateMeRequest()
        {
        }

        public AuthenticateMeRequest(AuthenticationData consumerAuthenticationData)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AuthenticateMeResponse", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class AuthenticateMeResponse : ConnectedResponse
    {
    }

    /// <summary>
    /// Carries the current authentication data together with the new connection id, new public key
    /// and cryptographic configuration in one request.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="RenewRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class RenewRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=1)]
        public AuthenticationData ConsumerAuthenticationData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=2)]
        public Guid NewConnectionId;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=3)]
        public PublicKey NewConsumerPublicKey;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=4)]
        public CryptographicConfiguration CryptographicConfiguration;

        public RenewRequest()
        {
        }

        public RenewRequest(AuthenticationData consumerAuthenticationData, Guid newConnectionId, PublicKey newConsumerPublicKey, CryptographicConfiguration cryptographicConfiguration)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
            this.NewConnectionId = newConnectionId;
            this.NewConsumerPublicKey = newConsumerPublicKey;
            this.CryptographicConfiguration = cryptographicConfiguration;
        }
    }

    /// <summary>
    /// Has no body members of its own, so the request is only the wrapper plus the inherited
    /// header.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStatusItemsRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class GetStatusItemsRequest : ConnectedRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStatusItemsResponse", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class GetStatusItemsResponse : ConnectedResponse
    {
        /// <summary>
        /// Order 2 places the item names after the inherited Result at Order 1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=2)]
        public StringCollection Items;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStatusRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class GetStatusRequest : ConnectedRequest
    {
        /// <summary>
        /// Names the status items to send back; the response returns them as named values.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=1)]
        public StringCollection ItemsToReturn;

        public GetStatusRequest()
        {
        }

        public GetStatusRequest(StringCollection itemsToReturn)
        {
            this.ItemsToReturn = itemsToReturn;
        }
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetStatusResponse", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class GetStatusResponse : ConnectedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=2)]
        public NamedValueCollection Items;
    }

    /// <summary>
    /// The wire element is UpdateSystemAuthenticationConfiguration, without the Request suffix of
    /// the class name.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateSystemAuthenticationConfiguration", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class UpdateSystemAuthenticationConfigurationRequest : ConnectedRequest
    {
        /// <summary>
        /// Both byte arrays travel as base64 text, the data at Order 1 before its vector at Order
        /// 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] EncryptedConfigurationData;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] InitializationVector;

        public UpdateSystemAuthenticationConfigurationRequest()
        {
        }

        public UpdateSystemAuthenticationConfigurationRequest(byte[] encryptedConfigurationData, byte[] initializationVector)
        {
            this.EncryptedConfigurationData = encryptedConfigurationData;
            this.InitializationVector = initializationVector;
        }
    }

    /// <summary>
    /// Sends authentication data with the disconnect, at body Order 1.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="DisconnectRequest", WrapperNamespace="urn:msg.asb.iom:3", IsWrapped=true)]
    public class DisconnectRequest : ConnectedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=1)]
        public AuthenticationData ConsumerAuthenticationData;

        public DisconnectRequest()
        {
        }

        public DisconnectRequest(AuthenticationData consumerAuthenticationData)
        {
            this.ConsumerAuthenticationData = consumerAuthenticationData;
        }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    public partial class AuthenticationData
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0, DataType="base64Binary")]
        public byte[] Data { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1, DataType="base64Binary")]
        public byte[] InitializationVector { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    public partial class PublicKey
    {
        [System.Xml.Serialization.XmlElementAttribute(Order=0, DataType="base64Binary")]
        public byte[] Data { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    public partial class CryptographicConfiguration
    {
        /// <summary>
        /// Prime and Generator travel as base64 text; Hash and SymmetricAlgorithm follow as enum
        /// elements at Orders 2 and 3.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0, DataType="base64Binary")]
        public byte[] Prime { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=1, DataType="base64Binary")]
        public byte[] Generator { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public CryptographicHashAlgorithm Hash { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public SymmetricEncryptionAlgorithm SymmetricAlgorithm { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    public partial class NamedValue
    {
    }

    /// <summary>
    /// The root of the message hierarchy; it adds no headers or body members.
    /// </summary>
    [MessageContract]
    public class ServiceMessage
    {
    }

    /// <summary>
    /// Its properties carry no XmlElement attributes, so they are written in declaration order
    /// under their own names.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "urn:data.asb.iom:3")]
    public class MessageInformation
    {
        private Guid connectionIdField;

        private ulong messageNumberField;

        public Guid ConnectionId
        {
            get { return this.connectionIdField; }
            set { this.connectionIdField = value; }
        }

        public ulong MessageNumber
        {
            get { return this.messageNumberField; }
            set { this.messageNumberField = value; }
        }
    }

    /// <summary>
    /// MessageHeader puts MessageInformation in the SOAP header rather than the body, so every
    /// derived request and response carries it outside its wrapper element.
    /// </summary>
    [MessageContract]
    public class ConnectedRequest : ServiceMessage
    {
        [MessageHeader(Namespace = "urn:msg.asb.iom:3")]
        public MessageInformation MessageInformation;
    }

    /// <summary>
    /// Deriving from ConnectedRequest gives every response the same MessageInformation header; the
    /// result sits at body Order 1.
    /// </summary>
    [MessageContract]
    public class ConnectedResponse : ConnectedRequest
    {
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 1)]
        public ArchestrAResult Result;

        /// <summary>
        /// Leaves Result null, so a response built this way carries no result until one is
        /// assigned.
        /// </summary>
        public ConnectedResponse()
        {
        }

        public ConnectedResponse(ArchestrAResult result)
        {
            this.Result = result;
        }
    }

    /// <summary>
    /// Order 2 to 4 follow the inherited Result: the service public key, its authentication data,
    /// then the lifetime.
    /// </summary>
    [MessageContract(WrapperName = "ConnectResponse", WrapperNamespace = "urn:msg.asb.iom:3", IsWrapped = true)]
    public class ConnectResponse : ConnectedResponse
    {
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 2)]
        public PublicKey ServicePublicKey;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 3)]
        public AuthenticationData ServiceAuthenticationData;

        /// <summary>
        /// Starts at the configured default, so a response that never sets a lifetime reports the
        /// default.
        /// </summary>
        private TimeSpan connectionLifetimeField = ApplicationSettings.DefaultConnectionLifetime;

        /// <summary>
        /// The getter writes the TimeSpan as an xs:duration string, 30 minutes as "PT30M"; the
        /// setter parses it back through ParseLifetime.
        /// </summary>
        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 4)]
        [System.Xml.Serialization.XmlElement(DataType = "duration")]
        public string ConnectionLifetime
        {
            get { return XmlConvert.ToString(this.connectionLifetimeField); }
            set { this.connectionLifetimeField = ParseLifetime(value); }
        }

        /// <summary>
        /// Null or empty gives the default, "PT1H" gives one hour, and text that is not a duration
        /// throws FormatException, which is caught and also gives the default; only FormatException
        /// is caught.
        /// </summary>
        internal static TimeSpan ParseLifetime(string value)
        {
            try
            {
                return string.IsNullOrEmpty(value) ? ApplicationSettings.DefaultConnectionLifetime : XmlConvert.ToTimeSpan(value);
            }
            catch (FormatException)
            {
                return ApplicationSettings.DefaultConnectionLifetime;
            }
        }
    }

    /// <summary>
    /// Body order after the inherited Result: new lifetime at 3, new public key at 4, new
    /// authentication data at 5.
    /// </summary>
    [MessageContract(WrapperName = "RenewResponse", WrapperNamespace = "urn:msg.asb.iom:3", IsWrapped = true)]
    public class RenewResponse : ConnectedResponse
    {
        /// <summary>
        /// Shares ParseLifetime with ConnectResponse, so an empty or unreadable new lifetime also
        /// becomes the configured default.
        /// </summary>
        private TimeSpan newConnectionLifetimeField = ApplicationSettings.DefaultConnectionLifetime;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 3)]
        [System.Xml.Serialization.XmlElement(DataType = "duration")]
        public string NewConnectionLifetime
        {
            get { return XmlConvert.ToString(this.newConnectionLifetimeField); }
            set { this.newConnectionLifetimeField = ConnectResponse.ParseLifetime(value); }
        }

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 4)]
        public PublicKey NewServicePublicKey;

        [MessageBodyMember(Namespace = "urn:msg.asb.iom:3", Order = 5)]
        public AuthenticationData NewServiceAuthenticationData;
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class OperationSummary
    {
    }

    /// <summary>
    /// An ObservableCollection, so adds and removes raise change notifications.
    /// </summary>
    public class SourceHandleCollection : System.Collections.ObjectModel.ObservableCollection<SourceHandle>
    {
    }

    /// <summary>
    /// Holds the named status values that GetStatusResponse returns at Order 2.
    /// </summary>
    public class NamedValueCollection : System.Collections.ObjectModel.ObservableCollection<NamedValue>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.entities.asb.iom:1")]
    public partial class SourceHandle
    {
    }

    /// <summary>
    /// A request made under the security token of a session.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute()]
    public class SessionedRequest : ConnectedRequest
    {
        /// <summary>
        /// The security token travels in the body at Order 0, while the inherited
        /// MessageInformation stays in the header.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:msg.asb.iom:3", Order=0)]
        public string SecurityToken;

        public SessionedRequest()
        {
        }

        /// <summary>
        /// Sets only the token; the MessageInformation header is left null here.
        /// </summary>
        public SessionedRequest(string securityToken)
        {
            this.SecurityToken = securityToken;
        }
    }
}
