namespace SimCentral.Server.LibraryManagement.Engineering.Connections
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using Ixvoto.Math.Parser;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Errors;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Server.LibraryManagement.Engineering.Conditions;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Engineering.Parser;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.LibraryManagement.Resources;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Base class for the connection or different kind of connections.
    /// </summary>
    /// <remarks>Abstract implementation.</remarks>
    public abstract class ConnectionState : IConnectionState
    {
        private readonly IConnection connectionParent;

        /// <summary>
        /// A private RelativeKey type variable. This will keep track of from connection for the Connection instance.
        /// Can be set from the constructor.
        /// </summary>
        private RelativeKey connectionFrom;

        /// <summary>
        /// A private RelativeKey type variable. This will keep track of to connection for the Connection instance.
        /// Can be set from the constructor.
        /// </summary>
        private RelativeKey connectionTo;

        /// <summary>
        /// A protected string type variable.
        /// </summary>
        protected string connectionFromIteratorTokenExpression;

        /// <summary>
        /// A protected string type variable.
        /// </summary>
        protected string connectionToIteratorTokenExpression;

        /// <summary>
        /// A private string type variable.
        /// </summary>
        private string startIteratorExpression;

        /// <summary>
        /// A private string type variable.
        /// </summary>
        private string endIteratorExpression;

        /// <summary>
        /// A private Expression <Func <IDictionary <string, ISimObjectInConditionExpressions>, int>> type object.
        /// </summary>
        private Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> fromItExpressionCompileCode;

        /// <summary>
        /// A private Expression <Func <IDictionary <string, ISimObjectInConditionExpressions>, int>> type object.
        /// </summary>
        private Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> toItExpressionCompileCode;

        /// <summary>
        /// A private Expression <Func <IDictionary <string, ISimObjectInConditionExpressions>, int>> type object.
        /// </summary>
        private Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> startIteratorExpressionCompiledCode;

        /// <summary>
        /// A private Expression <Func <IDictionary <string, ISimObjectInConditionExpressions>, int>> type object.
        /// </summary>
        private Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> endIteratorExpressionCompiledCode;

        /// <summary>
        /// This would hold true if From Iterator expression is something like [0] or 0.
        /// This is used only internally to check if connection should not be allowed beyond SM level.
        /// </summary>
        protected bool IsConnFromIteratorValidConst;

        /// <summary>
        /// This would hold true if To Iterator expression is something like [0] or 0.
        /// This is used only internally to check if connection should not be allowed beyond SM level.
        /// </summary>
        protected bool IsConnToIteratorValidConst;

        /// <summary>
        /// A private string type variable.
        /// </summary>
        private string connectionErrorMessage;

        /// <summary>
        /// A private bool type variable.
        /// </summary>
        private bool connectionErrorStatus;

        /// <summary>
        /// The error collection of this connection.
        /// </summary>
        private readonly ModelErrorCollection errorList = new ModelErrorCollection();

        /// <summary>
        /// Parameters used in the From iterator expression with their index in the owner model.
        /// </summary>
        private List<(string argumentParameterName, short argumentParameterIndex)> fromArgumentList = new List<(string argumentParameterName, short argumentParameterIndex)>();

        /// <summary>
        /// Parameters used in the To iterator expression with their index in the owner model.
        /// </summary>
        private List<(string argumentParameterName, short argumentParameterIndex)> toArgumentList = new List<(string argumentParameterName, short argumentParameterIndex)>();

        /// <summary>
        /// Parameters used in the Start iterator expression with their index in the owner model.
        /// </summary>
        private List<(string argumentParameterName, short argumentParameterIndex)> startArgumentList = new List<(string argumentParameterName, short argumentParameterIndex)>();

        /// <summary>
        /// Parameters used in the End iterator expression with their index in the owner model.
        /// </summary>
        private List<(string argumentParameterName, short argumentParameterIndex)> endArgumentList = new List<(string argumentParameterName, short argumentParameterIndex)>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionState"/> class.
        /// This overload is used when Connection state is initiated in Code/Clone and not during Load from database.
        /// </summary>
        /// <param name="connParent">This is the Connection model that the ConnectionState belongs to</param>
        /// <param name="from">
        /// Reference to a from ILmModelBase type instance which is of type <see cref="LmModelBase"/>,<see cref="ModelType"/>,<see cref="Variable"/> or <see cref="Parameter"/>.
        /// </param>
        /// <param name="to">
        /// Reference to a to ILmModelBase type instance which is <see cref="LmModelBase"/>,<see cref="ModelType"/>,<see cref="Variable"/> or <see cref="Parameter"/>.
        /// The from and to parameters cannot be null.
        /// </param>
        protected ConnectionState(IConnection connParent, RelativeKey from, RelativeKey to)
        {
            this.connectionParent = connParent;
            // From is parsed before To. Each parse assigns the iterator expression property, and
            // that setter runs SetErrorMessage while To may still be null. SetError at the end
            // recomputes the final state once both ends are set.
            this.connectionFrom = this.ParseIteratorTokenInConnectionFrom(from);
            this.connectionTo = this.ParseIteratorTokenInConnectionTo(to);
            this.SetError();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionState"/> class.
        /// </summary>
        /// <param name="connParent">This is the parent connection model the ConnectionState belongs to</param>
        /// <param name="sourceConnectionState">ConnectionState object from which connection should be cloned.</param>
        /// <param name="from">
        /// Reference to a from ILmModelBase type instance which is of type <see cref="LmModelBase"/>,<see cref="ModelType"/>,<see cref="Variable"/> or <see cref="Parameter"/>.
        /// </param>
        /// <param name="to">
        /// Reference to a to ILmModelBase type instance which is <see cref="LmModelBase"/>,<see cref="ModelType"/>,<see cref="Variable"/> or <see cref="Parameter"/>.
        /// The from and to parameters cannot be null.
        /// </param>
        protected ConnectionState(IConnection connParent, IConnectionState sourceConnectionState, RelativeKey from, RelativeKey to)
        {
            this.connectionParent = connParent;
            this.connectionFrom = this.ParseIteratorTokenInConnectionFrom(from);
            this.connectionTo = this.ParseIteratorTokenInConnectionTo(to);
            // The copy runs after parsing, so the source's iterator strings, compiled lambdas and
            // argument lists replace whatever was stripped from the given keys. The tuples and
            // lists are shared by reference with the source, not rebuilt.
            this.InitializePropertiesFromCopy(sourceConnectionState);
            // Errors are recomputed only after the copied expressions are in place. Otherwise the
            // validation would see the parse results instead of the source's state.
            this.SetError();
        }

        /// <summary>
        /// Factory method for creating concrete connection instance
        /// </summary>
        /// <param name="connectionParent">Instance of ConnectionParent</param>
        /// <param name="sourceConnectionState">ConnectionState object from which connection should be cloned.</param>
        /// <param name="connectionType">Type of connection to be created</param>
        /// <param name="connectionFrom">From of connection</param>
        /// <param name="connectionTo">To of connection</param>
        /// <returns>Concrete connection type instance</returns>
        public static ConnectionState Factory(IConnection connectionParent, IConnectionState sourceConnectionState, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo)
        {
            return CreateConnectionState(connectionParent, sourceConnectionState, connectionType, connectionFrom, connectionTo);
        }

        /// <summary>
        /// Factory method for creating concrete connection instance
        /// </summary>
        /// <param name="connection">Instance of Connection</param>
        /// <param name="connectionType">Type of connection to be created</param>
        /// <param name="connectionFrom">From of connection</param>
        /// <param name="connectionTo">To of connection</param>
        /// <returns>Connection type instance</returns>
        public static ConnectionState Factory(IConnection connection, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo)
        {
            return CreateConnectionState(connection, connectionType, connectionFrom, connectionTo);
        }

        /// <summary>
        /// Factory method for creating concrete ConnectionState instance from DataStructure read from Database
        /// </summary>
        /// <param name="connection">Instance of Connection</param>
        /// <param name="connectionType">Type of connection to be created</param>
        /// <returns>Connection type instance</returns>
        public static ConnectionState Factory(IConnection connection, string connectionType)
        {
            // Both ends come from the connection itself, so that connection's From and To must
            // already be set.
            return CreateConnectionState(connection, connectionType, connection.ConnectionFrom, connection.ConnectionTo);
        }

        /// <summary>
        /// Gets the connectionParent in which the ConnectionState is defined.
        /// ConnectionState can be defined in Connection.
        /// </summary>
        public IConnection ConnectionParent
        {
            get { return this.connectionParent; }
        }

        /// <summary>
        /// Gets or sets the connectionFrom. This method set the connection source.  A Connection is defined from -> to.
        /// </summary>
        public virtual RelativeKey ConnectionFrom
        {
            get { return this.connectionFrom; }
            set { this.SetConnectionFrom(value); }
        }

        /// <summary>
        /// Gets or sets the connectionTo.  A Connection is defined from -> to.
        /// </summary>
        public virtual RelativeKey ConnectionTo
        {
            get { return this.connectionTo; }
            set { this.SetConnectionTo(value); }
        }

        /// <summary>
        /// Gets or sets error status of this connection.
        /// </summary>
        public virtual bool ConnectionErrorStatus
        {
            get { return this.connectionErrorStatus; }
            set { this.connectionErrorStatus = value; }
        }

        /// <summary>
        /// Gets or sets the error message this connection. this is the message
        /// that gets displayed in error summary window
        /// </summary>
        public virtual string ConnectionErrorMessage
        {
            get { return this.connectionErrorMessage; }
            set { this.connectionErrorMessage = value; }
        }

        /// <summary>
        /// Gets or sets the connectionFromIteratorTokenExpression.
        /// This would be the expression like 0, 1, 2 in case of From like a.b.[0] / a[0].b.c  / a[0].b.[1] i.e. From has iterator.
        /// This can also have expression with any parameter combined with iterator in arithmetic operations.
        /// </summary>
        public virtual string ConnectionFromIteratorTokenExpression
        {
            get
            {
                return this.connectionFromIteratorTokenExpression;
            }

            set
            {
                this.connectionFromIteratorTokenExpression = value;

                if (!string.IsNullOrEmpty(this.connectionFromIteratorTokenExpression))
                {
                    ExpressionParser exParser = new ExpressionParser(new ExpressionLexer(this.connectionFromIteratorTokenExpression));
                    try
                    {
                        // From and To use the two-argument form, which takes the iterator value as
                        // an int, while Start and End use the one-argument form. Compiling here
                        // means a malformed expression fails at assignment, not when the
                        // connection is evaluated.
                        Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> exprBuildFn = exParser.BuildArithExpression2();
                        this.fromItExpressionCompileCode = Tuple.Create(exprBuildFn, exprBuildFn.CompileEx());
                        // This also registers the connection as referencing each parameter found,
                        // so reassigning the expression adds references again.
                        this.fromArgumentList = this.GetExpressionArgumentList(exprBuildFn);
                    }
                    catch (ParserException ex)
                    {
                        this.fromItExpressionCompileCode = null;
                        // On a parse failure the setter returns before SetErrorMessage, so this
                        // message stays until some later revalidation resets it. The argument list
                        // keeps its previous contents.
                        this.ConnectionErrorMessage = "From Iterator expression parser error:" + ex.ToSummaryString();
                        this.ConnectionErrorStatus = true;
                        return;
                    }
                }
                else
                {
                    // An empty or null expression clears the compiled form. The argument list is
                    // left as it was.
                    this.fromItExpressionCompileCode = null;
                }

                this.SetErrorMessage();
            }
        }

        /// <summary>
        /// Gets the connectionToIteratorTokenExpression.
        /// This would be the expression like 0, 1, 2 in case of To like a.b.[0] / a[0].b.c / a[0].b.[1] i.e. To has iterator.
        /// This can also have expression with any parameter combined with iterator in arithmetic operations.
        /// </summary>
        public virtual string ConnectionToIteratorTokenExpression
        {
            get
            {
                return this.connectionToIteratorTokenExpression;
            }

            set
            {
                this.connectionToIteratorTokenExpression = value;

                if (!string.IsNullOrEmpty(this.connectionToIteratorTokenExpression))
                {
                    ExpressionParser exParser = new ExpressionParser(new ExpressionLexer(this.connectionToIteratorTokenExpression));
                    try
                    {
                        Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> exprBuildFn = exParser.BuildArithExpression2();
                        this.toItExpressionCompileCode = Tuple.Create(exprBuildFn, exprBuildFn.CompileEx());
                        this.toArgumentList = this.GetExpressionArgumentList(exprBuildFn);
                    }
                    catch (ParserException ex)
                    {
                        this.toItExpressionCompileCode = null;
                        // Same rule as the From setter: a parse failure leaves this message in
                        // place and skips revalidation.
                        this.ConnectionErrorMessage = "To Iterator expression parser error:" + ex.ToSummaryString();
                        this.ConnectionErrorStatus = true;
                        return;
                    }
                }
                else
                {
                    this.toItExpressionCompileCode = null;
                }

                this.SetErrorMessage();
            }
        }

        /// <summary>
        /// Gets or sets the startIteratorExpression.
        /// This would be the expression like 0 that is used to identify the start iterator when dimension.streamlist are used.
        /// </summary>
        public virtual string StartIteratorExpression
        {
            get { return this.startIteratorExpression; }
            set
            {
                this.startIteratorExpression = value;

                if (!string.IsNullOrEmpty(this.startIteratorExpression))
                {
                    ExpressionParser exParser = new ExpressionParser(new ExpressionLexer(this.startIteratorExpression));
                    try
                    {
                        // A parse failure surfaces as ParserException from BuildArithExpression.
                        // Compile errors from CompileEx are not caught here.
                        Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> exprBuildFn = exParser.BuildArithExpression();  // Parsed into lambda exp.
                        this.startIteratorExpressionCompiledCode = Tuple.Create(exprBuildFn, exprBuildFn.CompileEx());  // Compile the lambda exp, so that we can use the method to evaluate the semantics...
                        this.startArgumentList = this.GetExpressionArgumentList(exprBuildFn);
                    }
                    catch (ParserException ex)
                    {
                        this.startIteratorExpressionCompiledCode = null;
                        this.ConnectionErrorMessage = "Start Iterator expression parser error:" + ex.ToSummaryString();
                        this.ConnectionErrorStatus = true;
                        return;
                    }
                }
                else
                {
                    this.startIteratorExpressionCompiledCode = null;
                }

                this.SetErrorMessage();
            }
        }

        /// <summary>
        /// Gets the endIterator. This would be the expression like 0 that is used to identify the end iterator when dimension.streamlist are used.
        /// </summary>
        public virtual string EndIteratorExpression
        {
            get { return this.endIteratorExpression; }
            set
            {
                this.endIteratorExpression = value;

                if (!string.IsNullOrEmpty(this.endIteratorExpression))
                {
                    ExpressionParser exParser = new ExpressionParser(new ExpressionLexer(this.endIteratorExpression));
                    try
                    {
                        Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> exprBuildFn = exParser.BuildArithExpression(); // parse the expression into func(dictionary of key, value of type <string, ISimObjectInConditionExpressions>(Variable and LmParameter) )
                        this.endIteratorExpressionCompiledCode = Tuple.Create(exprBuildFn, exprBuildFn.CompileEx()); // compile the lambda expression;
                        this.endArgumentList = this.GetExpressionArgumentList(exprBuildFn);
                    }
                    catch (ParserException ex)
                    {
                        this.endIteratorExpressionCompiledCode = null;
                        // The End parse error is kept without revalidation, the same as for Start.
                        this.ConnectionErrorMessage = "End Iterator expression parser error:" + ex.ToSummaryString();
                        this.ConnectionErrorStatus = true;
                        return;
                    }
                }
                else
                {
                    this.endIteratorExpressionCompiledCode = null;
                }

                this.SetErrorMessage();
            }
        }

        /// <summary>
        /// Gets the connectionFromIteratorTokenExpression.
        /// This would be the expression like 0, 1, 2 in case of From like a.b.[0] / a[0].b.c  / a[0].b.[1].c i.e. From has iterator.
        /// This can also have expression with any parameter combined with iterator in arithmetic operations.
        /// </summary>
        public virtual Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> ConnectionFromIteratorTokenLambdaExpression
        {
            get
            {
                return this.fromItExpressionCompileCode;
            }
        }

        /// <summary>
        /// Gets the connectionToIteratorTokenExpression.
        /// This would be the expression like 0, 1, 2 in case of To like a.b.[0] / a[0].b.c / a[0].b.[1] i.e. To has iterator.
        /// This can also have expression with any parameter combined with iterator in arithmetic operations.
        /// </summary>
        public virtual Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> ConnectionToIteratorTokenLambdaExpression
        {
            get
            {
                return this.toItExpressionCompileCode;
            }
        }

        /// <summary>
        /// Gets the startIteratorExpression. This would be the expression like 0 that is used to identify the start iterator when dimension.streamlist are used.
        /// </summary>
        public virtual Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> StartIteratorLambdaExpression
        {
            get { return this.startIteratorExpressionCompiledCode; }
        }

        /// <summary>
        /// Gets the endIteratorExpression. This would be the expression like 0 that is used to identify the end iterator when dimension.streamlist are used.
        /// </summary>
        public virtual Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> EndIteratorLambdaExpression
        {
            get { return this.endIteratorExpressionCompiledCode; }
        }

        /// <summary>
        /// Gets the errorList. It contains the error messages of this connection.
        /// </summary>
        public virtual ModelErrorCollection ErrorList
        {
            get { return this.errorList; }
        }

        /// <summary>
        /// Update the error messages.
        /// Update the error collection, of the connection parent.
        /// </summary>
        public virtual void UpdateError()
        {
            // The collection is cleared and, when in error, receives one generic entry. The
            // detailed text stays in ConnectionErrorMessage.
            var errorCollection = this.errorList;
            if (errorCollection != null)
            {
                errorCollection.ClearAndInvokeSetErrorStatus();
                if (this.ConnectionErrorStatus)
                {
                    errorCollection.AddAndInvokeSetErrorStatus(ModelErrorType.Error, "Check for errors in Connections");
                }
            }
        }

        /// <summary>
        /// Gets the ConnectionFromList. This list contains the list of keys -dot seperated string which points
        /// to the ConnectionFrom.
        /// </summary>
        public abstract IList<string> ConnectionFromList { get; }

        /// <summary>
        /// Gets the ConnectionToList. This list contains the list of keys -dot seperated string, which points
        /// to the ConnectionToList.
        /// </summary>
        public virtual IList<string> ConnectionToList
        {
            // By default To uses the same list as From, which matches
            // AreConnectionFromAndToListsSame returning true.
            get { return this.ConnectionFromList; }
        }

        /// <summary>
        /// Gets a value indicating whether AreConnectionFromAndToListsSame.
        /// This property indicates whether ConnectionFromList and ConnectionToList list of lists are same.
        /// </summary>
        public virtual bool AreConnectionFromAndToListsSame
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the argumentList.
        /// containing the parameter name used in the IteratorExpression.
        /// It has a property argumentName and argumentIndex. The index is -1 when the parameter is not found.
        /// </summary>
        public IReadOnlyList<(string argumentParameterName, short argumentParameterIndex)> FromArgumentList
        {
            get { return this.fromArgumentList; }
        }

        /// <summary>
        /// Gets the argumentList.
        /// containing the parameter name used in the IteratorExpression.
        /// It has a property argumentName and argumentIndex. The index is -1 when the parameter is not found.
        /// </summary>
        public IReadOnlyList<(string argumentParameterName, short argumentParameterIndex)> ToArgumentList
        {
            get { return this.toArgumentList; }
        }

        /// <summary>
        /// Gets the argumentList.
        /// containing the parameter name used in the IteratorExpression.
        /// It has a property argumentName and argumentIndex. The index is -1 when the parameter is not found.
        /// </summary>
        public IReadOnlyList<(string argumentParameterName, short argumentParameterIndex)> StartArgumentList
        {
            get { return this.startArgumentList; }
        }

        /// <summary>
        /// Gets the argumentList.
        /// containing the parameter name used in the IteratorExpression.
        /// It has a property argumentName and argumentIndex. The index is -1 when the parameter is not found.
        /// </summary>
        public IReadOnlyList<(string argumentParameterName, short argumentParameterIndex)> EndArgumentList
        {
            get { return this.endArgumentList; }
        }

        /// <summary>
        /// Set the error message.
        /// </summary>
        public abstract void SetErrorMessage();

        /// <summary>
        /// This method checks if there are connection revision changes. It is an expensive check so this is first designed to detect.
        /// any connection out of date or not and if yes then do a expensive check fix it.
        /// </summary>
        /// <param name="connection">Connection instance</param>
        /// <returns>True if there is no connection change, false otherwise.</returns>
        public virtual bool CheckConnectionRevision(IConnection connection)
        {
            // If either side of either connection has not resolved to an object, the check reports
            // true ("no change") and skips the expensive revision comparison.
            if (this.ConnectionFrom == null || this.ConnectionFrom.SimObject == null || this.ConnectionTo == null || this.ConnectionTo.SimObject == null ||
                connection.ConnectionFrom == null || connection.ConnectionFrom.SimObject == null || connection.ConnectionTo == null || connection.ConnectionTo.SimObject == null)
            {
                return true;
            }

            ISimObject oldConnFromSimObject = this.ConnectionFrom.SimObject;
            ISimObject oldConnToSimObject = this.ConnectionTo.SimObject;
            ISimObject connFromSimObject = connection.ConnectionFrom.SimObject;
            ISimObject connToSimObject = connection.ConnectionTo.SimObject;
            // Each current end is compared with the same end of this state. A change on either
            // side is enough.
            return connToSimObject.SourceRevisionOutOfDate(oldConnToSimObject) || connFromSimObject.SourceRevisionOutOfDate(oldConnFromSimObject);
        }

        /// <summary>
        /// Gets C# model connmection expression joining iterator expression with connection From model relative path.
        /// If there is iterator expression then it is combined with connection From model relative path by inserting the
        /// iterator expression to the second last token of the connection From model relative path.
        /// Example : C.boiler.CW00002.Garbage[ConnOuter.InnerIt.1] , here C.boiler.CW00002 is the conn From model,
        /// Garbage is the last attribute in From, ConnOuter.InnerIt.1 is an iterator expression with ConnOuter.InnerIt.1
        /// being parameter referred.
        /// </summary>
        /// <returns>String containing the connection from expression.</returns>
        public string GetConnFromIteratorExpressionJoined()
        {
            if (this.ConnectionFrom == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(this.connectionFromIteratorTokenExpression))
            {
                return this.ConnectionFrom.RelativePath;
            }

            string iterString = "[" + this.connectionFromIteratorTokenExpression + "]";
            string tempFrom = this.ConnectionFrom.RelativePath;
            // The bracketed expression goes in front of the last '.'. For example, path 'a.b.c'
            // with expression 'i' gives 'a.b[i].c', which reverses StripOffIterator. The path must
            // contain a '.', because Insert at index -1 throws.
            return tempFrom.Insert(tempFrom.LastIndexOf('.'), iterString);
        }

        /// <summary>
        /// Gets C# model connmection expression joining iterator expression with connection To model relative path.
        /// If there is iterator expression then it is combined with connection To model relative path by inserting the
        /// iterator expression to the second last token of the connection To model relative path.
        /// Example : C.boiler.CW00002.Garbage[InnerIt.0] , here C.boiler.CW00002 is the conn To model,
        /// Garbage is the last attribute in To, InnerIt.0 is an iterator expression with InnerIt.0 being parameter referred.
        /// </summary>
        /// <returns>String containing the connection to expression.</returns>
        public string GetConnToIteratorExpressionJoined()
        {
            if (this.ConnectionTo == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(this.connectionToIteratorTokenExpression))
            {
                return this.ConnectionTo.RelativePath;
            }

            string iterString = "[" + this.connectionToIteratorTokenExpression + "]";
            string tempTo = this.ConnectionTo.RelativePath;
            // Same as the From side. 'a.b.c' with expression 'j' becomes 'a.b[j].c'.
            return tempTo.Insert(tempTo.LastIndexOf('.'), iterString);
        }

        /// <summary>
        /// This method is not virtual and is triggered by any other method in connection that sets/updates any connection property.
        /// It sets the error message.
        /// This method checks for  whether  connectionErrorStatus is set or not.
        /// If connectionErrorStatus  is not set, then it sets the error message depending on situation.
        /// This check for any invalid condition between  ConnectionFrom and ConnectionTo.
        /// If ConnectionFrom is same as ConnectionTo then set the ConnectionErrorStatus=true, Output error message, and break.
        /// <seealso cref="ConnectionFrom"/>
        /// </summary>
        /// <typeparam name="T">generic parameter type</typeparam>
        /// <returns>True if error status is set, false otherwise</returns>
        protected bool SetErrorMessage<T>()
            where T : class, ISimObject
        {
            // Status, runtime flag and message are reset first, so an error from an earlier call
            // does not survive a revalidation. The checks below run in order, and the first
            // failing check decides the message.
            this.ConnectionErrorStatus = false;
            this.RequiresRuntimeCheck = false;
            this.ConnectionErrorMessage = null;
            bool connFromSet = false;
            bool connToSet = false;
            if (this.ConnectionFrom == null)
            {
                this.ConnectionErrorMessage = StringResources.ConnectionFromCantBeEmpty;
                this.ConnectionErrorStatus = true;
            }
            else if (this.ConnectionTo == null)
            {
                this.ConnectionErrorMessage = StringResources.ConnectionToCantBeEmpty;
                this.ConnectionErrorStatus = true;
            }
            else if (this.IsConnectionFromIteratorDefined == false && this.IsConnectionToIteratorDefined == false && object.Equals(this.ConnectionTo, this.ConnectionFrom))
            {
                this.ConnectionErrorMessage = StringResources.ConnectionFromToCantBeSame;
                this.ConnectionErrorStatus = true;
            }
            else if (this.CheckifConnectionEndpointIsInvalid<T>(this.ConnectionFrom, ref connFromSet))
            {
                // The cached previous object is dropped on an invalid end, so a later resolve does
                // not reuse the stale one.
                this.ConnectionFrom.PreviousSimObject = null;
                this.ConnectionErrorMessage = string.Format(CultureInfo.InvariantCulture, StringResources.MissingOrInvalidFromConnection, this.connectionParent.ConnectionType.ToLower(CultureInfo.InvariantCulture));
                this.ConnectionErrorStatus = true;
            }
            else if (this.CheckifConnectionEndpointIsInvalid<T>(this.ConnectionTo, ref connToSet))
            {
                this.ConnectionTo.PreviousSimObject = null;
                this.ConnectionErrorMessage = string.Format(CultureInfo.InvariantCulture, StringResources.MissingOrInvalidToConnection, this.connectionParent.ConnectionType.ToLower(CultureInfo.InvariantCulture));
                this.ConnectionErrorStatus = true;
            }
            else if (!this.ConnectionErrorStatus)
            {
                // Start and End expressions may only reference existing scalar integer parameters.
                // From and To are validated together afterwards because their iterator names must
                // agree.
                this.ValidateMissingParameterInExpression(this.startIteratorExpressionCompiledCode, "Start Iterator Expression is malformed");
                this.ValidateMissingParameterInExpression(this.endIteratorExpressionCompiledCode, "End Iterator Expression is malformed");
                this.ValidateInconsistentIteratorInExpression(this.fromItExpressionCompileCode, this.toItExpressionCompileCode, "Iterator Expression is malformed");
            }

            // A true result also covers an end that could not be validated further (connFromSet or
            // connToSet), even though no error status is set then.
            return this.ConnectionErrorStatus || connFromSet || connToSet;
        }

        /// <summary>
        /// Sets the error message for custom message.
        /// </summary>
        public virtual void SetConnectionExistsError()
        {
            // A duplicate connection is flagged for a runtime recheck. SetErrorMessage<T> clears
            // that flag on its next run.
            this.ConnectionErrorMessage = "Connection already exists." + StringResources.ConnectionAlreadyExists;
            this.ConnectionErrorStatus = true;
            this.RequiresRuntimeCheck = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this connection should be checked again at runtime.
        /// </summary>
        public bool RequiresRuntimeCheck { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether IsConnectionFromIteratorDefined.
        /// </summary>
        protected bool IsConnectionFromIteratorDefined
        {
            get { return !string.IsNullOrEmpty(this.ConnectionFromIteratorTokenExpression); }
        }

        /// <summary>
        /// Gets a value indicating whether IsConnectionToIteratorDefined.
        /// </summary>
        protected bool IsConnectionToIteratorDefined
        {
            get { return !string.IsNullOrEmpty(this.ConnectionToIteratorTokenExpression); }
        }

        /// <summary>
        /// Collects the parameters used in an iterator expression with their index in the owner model
        /// and registers this connection as referencing each parameter found.
        /// </summary>
        /// <param name="expr">iterator expression</param>
        /// <returns>List of parameter names with their index, -1 if the parameter is not found</returns>
        private List<(string argumentParameterName, short argumentParameterIndex)> GetExpressionArgumentList(Expression expr)
        {
            // Names are taken from the visitor's VectorParameters. A name that is not a parameter
            // of the owner is still listed, with index -1, and gets no reference registered.
            ParameterNamesVisitor visitor = new ParameterNamesVisitor();
            visitor.Visit(expr);
            var argumentList = new List<(string argumentParameterName, short argumentParameterIndex)>();
            if (visitor.VectorParameters.Count > 0)
            {
                // The owner is assumed to be an LmModelBase. Any other owner makes this cast throw
                // InvalidCastException.
                LmModelBase ownerModel = (LmModelBase)this.connectionParent.Owner;
                foreach (string parameterName in visitor.VectorParameters)
                {
                    short parameterIndex = ConditionExpressionValidator.HaveParameter(ownerModel, parameterName);
                    if (parameterIndex != -1)
                    {
                        ownerModel.ParameterDictionary[parameterIndex].AddReferencedBy(this.ConnectionParent.ObjectId, ReferenceByType.ConnectionIteratorExpression);
                    }

                    argumentList.Add((parameterName, parameterIndex));
                }
            }

            return argumentList;
        }

        /// <summary>
        /// Sets the error message.
        /// </summary>
        private void SetError()
        {
            this.SetErrorMessage();

            // The error list's status callback is wired only after the first error computation.
            // The messages produced while the object is being built therefore do not reach the
            // owner.
            this.ErrorList.SetErrorStatus = this.ConnectionParent.SetErrorStatusOnOwner;
        }

        /// <summary>
        /// Initialize properties from copy
        /// </summary>
        /// <param name="source">source connection</param>
        private void InitializePropertiesFromCopy(IConnectionState source)
        {
            this.startIteratorExpression = source.StartIteratorExpression;
            this.endIteratorExpression = source.EndIteratorExpression;
            this.connectionFromIteratorTokenExpression = source.ConnectionFromIteratorTokenExpression;
            this.connectionToIteratorTokenExpression = source.ConnectionToIteratorTokenExpression;
            this.startIteratorExpressionCompiledCode = source.StartIteratorLambdaExpression;
            this.endIteratorExpressionCompiledCode = source.EndIteratorLambdaExpression;
            this.fromItExpressionCompileCode = source.ConnectionFromIteratorTokenLambdaExpression;
            this.toItExpressionCompileCode = source.ConnectionToIteratorTokenLambdaExpression;
            if (source is ConnectionState sourceState)
            {
                this.fromArgumentList = sourceState.fromArgumentList;
                this.toArgumentList = sourceState.toArgumentList;
                this.startArgumentList = sourceState.startArgumentList;
                this.endArgumentList = sourceState.endArgumentList;
            }
        }

        /// <summary>
        /// Utility method for validating inconsistent Iterator Expression.
        /// </summary>
        /// <param name="fromItExpr">from iterator expression</param>
        /// <param name="toItExpr">to iterator expression</param>
        /// <param name="errMsg">error message</param>
        private void ValidateInconsistentIteratorInExpression(Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> fromItExpr, Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> toItExpr, string errMsg)
        {
            // One visitor is reused for both sides. The Clear call between the two visits keeps
            // From names out of the To list. A null lambda contributes no names.
            ParameterNamesVisitor fromItCompileCode = new ParameterNamesVisitor();
            Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> fromIterator = null;
            Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> toIterator = null;
            if (fromItExpr != null)
            {
                fromIterator = fromItExpr.Item1;
            }

            if (toItExpr != null)
            {
                toIterator = toItExpr.Item1;
            }

            fromItCompileCode.Visit(fromIterator);
            LmModelBase parentModel = (LmModelBase)this.ConnectionParent.Owner;
            List<string> fromItParams = new List<string>();
            List<string> toItParams = new List<string>();
            bool isAnyMultiPort = this.IsAnyMultiPort();
            // A true result means an invalid parameter was found and the error is already set.
            // Later checks would overwrite that message, so this method stops here.
            if (ValidateIfIndexWithValidParams(this, fromItCompileCode, parentModel, fromItParams, @"""From""", isAnyMultiPort))
            {
                return;
            }

            fromItCompileCode.Clear();

            fromItCompileCode.Visit(toIterator);
            if (ValidateIfIndexWithValidParams(this, fromItCompileCode, parentModel, toItParams, @"""To""", isAnyMultiPort))
            {
                return;
            }

            // This must run after both parameter lists are filled, because the constant flags
            // depend on them and the checks below read those flags.
            this.SetIfFromAndToIteratorIsPositiveConstant(fromItParams, toItParams);

            // The string is set but the compiled form is null. This happens when the setter's
            // parse failed.
            if (this.IsConnectionFromIteratorDefined && fromIterator == null)
            {
                this.ConnectionErrorMessage = "From Iterator expression parser error";
                this.ConnectionErrorStatus = true;
            }
            else if (this.IsConnectionToIteratorDefined && toIterator == null)
            {
                this.ConnectionErrorMessage = "To Iterator expression parser error";
                this.ConnectionErrorStatus = true;
            }
            else if (this.IsIteratorStartDefined && this.startIteratorExpressionCompiledCode == null)
            {
                this.ConnectionErrorMessage = "Start Iterator expression parser error";
                this.ConnectionErrorStatus = true;
            }
            else if (this.IsIteratorEndDefined && this.endIteratorExpressionCompiledCode == null)
            {
                this.ConnectionErrorMessage = "End Iterator expression parser error";
                this.ConnectionErrorStatus = true;
            }
            else if ((this.IsIteratorStartDefined || this.IsIteratorEndDefined) && (this.IsConnFromIteratorValidConst || this.IsConnToIteratorValidConst))
            {
                this.ConnectionErrorMessage = StringResources.ConnectionIteratorInvalidStartEnd;
                this.ConnectionErrorStatus = true;
            }
            else if (this.IsConnectionFromIteratorDefined && this.IsConnectionToIteratorDefined && !this.IsConnFromIteratorValidConst && !this.IsConnToIteratorValidConst)
            {
                if (!this.IsIteratorStartDefined || !this.IsIteratorEndDefined)
                {
                    this.ConnectionErrorMessage = StringResources.ConnectionIteratorStartEndRequired;
                    this.ConnectionErrorStatus = true;
                }
            }

            // This still runs after an error is set above, but it returns at once in that case, so
            // the first message is kept.
            this.ValidateIfInvalidIterator(toIterator, fromIterator, errMsg, toItParams, fromItParams, parentModel);
        }

        /// <summary>
        /// This function checks if the from port is of type multiple port.
        /// </summary>
        /// <returns>True if From port is a multiple port else false</returns>
        private bool IsFromMuliport()
        {
            return (this.ConnectionFrom.SimObject is PortType fromPort) && fromPort.PortDeclarationConnections == LmModelBase.PortDeclarationConnectionsType.Multiple;
        }

        /// <summary>
        /// This method checks if the to port is a multiple port.
        /// </summary>
        /// <returns>True if to port is a multiple port else false</returns>
        private bool IsToMultiport()
        {
            return (this.ConnectionTo.SimObject is PortType toPort) && toPort.PortDeclarationConnections == LmModelBase.PortDeclarationConnectionsType.Multiple;
        }

        /// <summary>
        /// Checks if either from or to port is multiport
        /// </summary>
        /// <returns>True if either from or to port is multiport else false</returns>
        private bool IsAnyMultiPort()
        {
            return this.IsFromMuliport() || this.IsToMultiport();
        }

        /// <summary>
        /// Validates if invalid Iterator  is present in parent model
        /// </summary>
        /// <param name="toItCompileCode">to iterator lambda expression</param>
        /// <param name="fromItCompileCode">from iterator lambda expression</param>
        /// <param name="errMsg">error message</param>
        /// <param name="toItParams">to iterator parameters</param>
        /// <param name="fromItParams">from iterator parameters</param>
        /// <param name="parentModel">parent model</param>
        private void ValidateIfInvalidIterator(Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> toItCompileCode, Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> fromItCompileCode, string errMsg, List<string> toItParams, List<string> fromItParams, LmModelBase parentModel)
        {
            // The first error already found is kept. None of the checks below run once status is
            // set.
            if (this.ConnectionErrorStatus)
            {
                return;
            }

            // Iterating From over a range into an un-indexed single To port would attach many
            // connections to one port. A multiple port on the To side allows it.
            if ((this.IsIteratorStartDefined || this.IsIteratorEndDefined) && this.IsConnectionFromIteratorDefined && !this.IsConnectionToIteratorDefined && !this.IsToMultiport())
            {
                this.ConnectionErrorMessage = "Potential multiple connections to same single \"To\" port";
                this.ConnectionErrorStatus = true;
            }
            else if ((this.IsIteratorStartDefined || this.IsIteratorEndDefined) && this.IsConnectionToIteratorDefined && !this.IsConnectionFromIteratorDefined && !this.IsFromMuliport())
            {
                this.ConnectionErrorMessage = "Potential multiple connections from same single \"From\" port";
                this.ConnectionErrorStatus = true;
            }
            else if ((this.IsIteratorStartDefined || this.IsIteratorEndDefined) && ((!this.IsConnectionFromIteratorDefined && !this.IsFromMuliport()) || (!this.IsConnectionToIteratorDefined && !this.IsToMultiport())))
            {
                // Have connection from and to iterator for n rows
                this.ConnectionErrorMessage = StringResources.ConnectionIteratorInvalidStartEnd;
                this.ConnectionErrorStatus = true;
            }
            else if (fromItCompileCode != null && fromItParams.Count > 1)
            {
                this.ConnectionErrorMessage = "From Iterator expression is missing or too many\n" + errMsg;
                this.ConnectionErrorStatus = true;
            }
            else if (toItCompileCode != null && toItParams.Count > 1)
            {
                this.ConnectionErrorMessage = "To Iterator expression is missing or too many\n" + errMsg;
                this.ConnectionErrorStatus = true;
            }
            else if (toItParams.Count != fromItParams.Count)
            {
                // Allow for different params count w to iterators expressions
                if (!this.IsFromMuliport() && !this.IsToMultiport())
                {
                    this.ConnectionErrorMessage = "Iterators should be specified in both From and To \n" + errMsg;
                    this.ConnectionErrorStatus = true;
                }
            }
            else
            {
                // With one iterator on each side, the names must match, e.g. 'i' on both sides,
                // unless a multiple port is involved.
                if (fromItParams.Count == 1 && toItParams.Count == 1 && toItParams[0] != fromItParams[0] && !this.IsFromMuliport() && !this.IsToMultiport())
                {
                    this.ConnectionErrorMessage = "Iterators should be consistently specified in both From and To \n" + errMsg;
                    this.ConnectionErrorStatus = true;
                }
            }

            // Iterator names must not clash with a child of the model. Otherwise the name would be
            // resolved as that child.
            this.ValidateIfInvalidUniqueIterator(fromItCompileCode, errMsg, fromItParams, parentModel);
            this.ValidateIfInvalidUniqueIterator(toItCompileCode, errMsg, toItParams, parentModel);
        }

        /// <summary>
        /// Validates for invalid unique iterator
        /// </summary>
        /// <param name="itCompileCode">lamda expression for iterator</param>
        /// <param name="errMsg">error message</param>
        /// <param name="itParams">iterator paramters</param>
        /// <param name="parentModel">parent model</param>
        private void ValidateIfInvalidUniqueIterator(Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> itCompileCode, string errMsg, List<string> itParams, LmModelBase parentModel)
        {
            // Only the first iterator name is checked. The earlier checks allow at most one per
            // side when no error has been set.
            if (!this.ConnectionErrorStatus && itCompileCode != null && itParams.Count > 0 && parentModel.TryGetChildByName(itParams[0], out ISimObject simobj))
            {
                this.ConnectionErrorMessage = "Iterator requires to have unique name in model\n" + errMsg;
                this.ConnectionErrorStatus = true;
            }
        }

        /// <summary>
        /// Validates if iterator index has the valid parameters
        /// </summary>
        /// <param name="connection">current connection object</param>
        /// <param name="visitor">Parameter name visitor</param>
        /// <param name="parentModel">parent model</param>
        /// <param name="itParams">iterator parameters</param>
        /// <param name="portId">port id</param>
        /// <param name="isMultiPort">indicates if it is multiport</param>
        /// <returns>True if iterator index has the valid parameters</returns>
        private static bool ValidateIfIndexWithValidParams(ConnectionState connection, ParameterNamesVisitor visitor, LmModelBase parentModel, List<string> itParams, string portId, bool isMultiPort)
        {
            // Names that are not existing parameters are collected as iterator variables, not
            // treated as errors. Existing parameters must be integers and, unless a multiple port
            // is involved, scalars.
            foreach (string vecItem in visitor.VectorParameters)
            {
                if (!parentModel.ParameterDictionary.TryGetSimObject(vecItem, out IParameter subPortOwnerIt))  // if not an exsting parameter then conn is not valid for the moment
                {
                    itParams.Add(vecItem);
                }
                else if (subPortOwnerIt.ParameterDataType != LmParameterDataType.Integer)
                {
                    connection.ConnectionErrorMessage = portId + " port owner index is invalid as it is not a valid integer parameter";
                    connection.ConnectionErrorStatus = true;
                    return true;
                }
                else if (!isMultiPort && !string.IsNullOrEmpty(subPortOwnerIt.Dimension))
                {
                    connection.ConnectionErrorMessage = portId + " port owner index is invalid as it is not a scalar parameter";
                    connection.ConnectionErrorStatus = true;
                    return true;
                }
            }

            // The names are registered on a ModelType owner, even when some are iterator variables
            // rather than parameters. This runs only when no parameter was rejected.
            if (parentModel is ModelType parentMtModel)
            {
                parentMtModel.UpdateCollectionOfParametersRequiringRecompile(visitor.VectorParameters, parentMtModel.ParameterNames);
            }

            return false;
        }

        /// <summary>
        /// Sets flags if from and to iterator is positive constant
        /// </summary>
        /// <param name="fromItParams">from iterator parameters</param>
        /// <param name="toItParams">to iterator parameters</param>
        private void SetIfFromAndToIteratorIsPositiveConstant(List<string> fromItParams, List<string> toItParams)
        {
            // Both flags are reset on every validation, so stale values from an earlier expression
            // do not linger.
            this.IsConnFromIteratorValidConst = false;
            this.IsConnToIteratorValidConst = false;

            if (this.IsConnectionFromIteratorDefined && this.fromItExpressionCompileCode != null)
            {
                // "Constant" here means there are no unresolved iterator names. An expression
                // built only from existing integer parameters, such as 'n' or '0', counts as
                // constant because those names never enter the list.
                if (fromItParams == null || fromItParams.Count == 0)
                {
                    this.IsConnFromIteratorValidConst = true;
                }
            }

            if (this.IsConnectionToIteratorDefined && this.toItExpressionCompileCode != null)
            {
                if (toItParams == null || toItParams.Count == 0)
                {
                    this.IsConnToIteratorValidConst = true;
                }
            }
        }

        /// <summary>
        /// Validates if the connection definition is consistent with the submodel definition.
        /// </summary>
        /// <param name="fromObject">from ISimObject</param>
        /// <param name="toObject">to ISimObject</param>
        /// <returns>True if connection is valid else false</returns>
        protected bool ValidateIfConnectionDefinitionIsConsistentWithSubModelDefinition(ISimObject fromObject, ISimObject toObject)
        {
            // The immediate owners of each end are found from the relative paths after iterator
            // stripping. They are checked first for StreamList consistency, and then for dimension
            // rules only when both are ModelTypes.
            ILmModelBase fromModelOwner = ((LmModelBase)this.ConnectionParent.Owner).FindImmediateOwnerForAnyLevels(this.ConnectionFrom.RelativePath);
            ILmModelBase toModelOwner = ((LmModelBase)this.ConnectionParent.Owner).FindImmediateOwnerForAnyLevels(this.ConnectionTo.RelativePath);

            if (!this.ValidateConnectionWhenModelIsDimensionedOverStreamList(fromModelOwner, toModelOwner))
            {
                return false;
            }

            // When either owner is not a ModelType (for example a port), the dimension checks
            // below do not apply.
            if (!(fromModelOwner is ModelType fromMt) || !(toModelOwner is ModelType toMt))
            {
                return true;
            }

            if ((!string.IsNullOrEmpty(this.startIteratorExpression) || !string.IsNullOrEmpty(this.endIteratorExpression))
                && string.IsNullOrEmpty(fromMt.Dimension) && string.IsNullOrEmpty(toMt.Dimension))
            {
                // These branches set only the message field. The caller decides the error status
                // from the false result.
                this.connectionErrorMessage = "from and to submodels are not dimensioned but Start or End iterator is specified.";
                return false;
            }

            if (!string.IsNullOrEmpty(this.connectionFromIteratorTokenExpression) && string.IsNullOrEmpty(fromMt.Dimension))
            {
                this.connectionErrorMessage = "From submodel is not dimensioned but From uses iterator or index.";
                return false;
            }

            if (!string.IsNullOrEmpty(this.connectionToIteratorTokenExpression) && string.IsNullOrEmpty(toMt.Dimension))
            {
                this.connectionErrorMessage = "To submodel is not dimensioned but To uses iterator or index.";
                return false;
            }

            // A StreamList-dimensioned submodel is indexed through the stream list, so an explicit
            // iterator on it is refused.
            if (!string.IsNullOrEmpty(this.connectionFromIteratorTokenExpression) && fromMt.DimensionedOnStreamList)
            {
                this.connectionErrorMessage = "From submodel is dimensioned on StreamList, so iterator or index can't be used with it.";
                return false;
            }

            if (!string.IsNullOrEmpty(this.connectionToIteratorTokenExpression) && toMt.DimensionedOnStreamList)
            {
                this.connectionErrorMessage = "To submodel is dimensioned on StreamList, so iterator or index can't be used with it.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validate connection when model is dimensioned over streamlist
        /// </summary>
        /// <param name="fromModelOwner">model which owns from attribute</param>
        /// <param name="toModelOwner">model which owns to attribute</param>
        /// <returns>True if valid else false</returns>
        private bool ValidateConnectionWhenModelIsDimensionedOverStreamList(ILmModelBase fromModelOwner, ILmModelBase toModelOwner)
        {
            ModelType fromModelType = fromModelOwner as ModelType;
            ModelType toModelType = toModelOwner as ModelType;
            string fromStreamListPort = null;
            string toStreamListPort = null;

            if (fromModelType != null && fromModelType.DimensionedOnStreamList)
            {
                // The Dimension is expected to contain '.StreamList' when DimensionedOnStreamList
                // is true. The text before it is the port name, e.g. 'In.StreamList' gives 'In'.
                int index = fromModelType.Dimension.IndexOf(".StreamList", StringComparison.OrdinalIgnoreCase);
                fromStreamListPort = fromModelType.Dimension.Substring(0, index);
            }

            if (toModelType != null && toModelType.DimensionedOnStreamList)
            {
                int index = toModelType.Dimension.IndexOf(".StreamList", StringComparison.OrdinalIgnoreCase);
                toStreamListPort = toModelType.Dimension.Substring(0, index);
            }

            if (fromModelType != null)
            {
                // When the From model is StreamList-dimensioned and the To owner is a port, that
                // port must be the one the dimension names. The name comparison ignores case.
                if (toModelOwner is PortType toPrt && fromModelType.DimensionedOnStreamList && !toPrt.Name.Equals(fromStreamListPort, StringComparison.OrdinalIgnoreCase))
                {
                    // FromModel is dimensioned on StreamList, toPrt shoud be StreamList too.
                    // E.g. E1.a -> E2.b.y.z
                    //  Here, E1.n = 3, StreamList[1].a is in connection. More likely it wanted to be
                    // E1.a -> E2.b.StreamList[1].z
                    this.connectionErrorMessage = "from submodel is not dimensioned on " + toPrt.Name + " StreamList.";
                    return false;
                }
            }

            if (toModelType != null)
            {
                if (fromModelOwner is PortType fromPrt && toModelType.DimensionedOnStreamList && !fromPrt.Name.Equals(toStreamListPort, StringComparison.OrdinalIgnoreCase))
                {
                    // ToModel is dimensioned on StreamList, fromPrt shoud be StreamList too.
                    // E.g. E1.a -> E2.b.y.z
                    //  Here, E1.n = 3, StreamList[1].a is in connection. More likely it wanted to be
                    // E1.a -> E2.b.StreamList[1].z
                    this.connectionErrorMessage = "to submodel is not dimensioned on " + fromPrt.Name + " StreamList.";
                    return false;
                }
            }

            // This comparison is ordinal and case-sensitive, unlike the port-name checks above.
            if (fromStreamListPort != null && toStreamListPort != null && fromStreamListPort != toStreamListPort)
            {
                // Both models are dimensioned, but on different port streamlist, so the connection is not valid
                this.connectionErrorMessage = "from model and to model are dimensioned on different port's StreamList";
                return false;
            }

            // When both owners are dimensioned submodels, they must either both use a StreamList
            // or neither use one.
            if (fromModelType != null && fromModelType.DimensionedOnStreamList && toModelType != null && !string.IsNullOrEmpty(toModelType.Dimension) && !toModelType.DimensionedOnStreamList)
            {
                // Both first level attribute are submodels, only second level is a port.
                // from is dimensioned on StreamList, to is not.
                this.connectionErrorMessage = "from model is dimensioned on StreamList and to model is not dimensioned on StreamList";
                return false;
            }

            if (toModelType != null && toModelType.DimensionedOnStreamList && fromModelType != null && !string.IsNullOrEmpty(fromModelType.Dimension) && !fromModelType.DimensionedOnStreamList)
            {
                // Both first level attribute are submodels, only second level is a port.
                // to is dimensioned on StreamList, from is not.
                this.connectionErrorMessage = "to model is dimensioned on StreamList and from model is not dimensioned on StreamList";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validate missing parameter in iterator expression.
        /// </summary>
        /// <param name="compileCode">expression lambda</param>
        /// <param name="errMsg">error message</param>
        private void ValidateMissingParameterInExpression(Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> compileCode, string errMsg)
        {
            ParameterNamesVisitor paramNamesEnum = new ParameterNamesVisitor();
            // A null compiled form is visited as nothing, so an empty or unparsed expression
            // passes this check.
            if (compileCode != null)
            {
                paramNamesEnum.Visit(compileCode.Item1);
            }

            LmModelBase parentModel = (LmModelBase)this.ConnectionParent.Owner;
            foreach (string vecItem in paramNamesEnum.VectorParameters)
            {
                // Start and End must reference existing scalar integer parameters. Unlike From and
                // To, an unknown name here is an error, not an iterator. The first offending name
                // stops the loop.
                if (!parentModel.ParameterDictionary.TryGetSimObject(vecItem, out IParameter param)  // if not an existing parameter then conn is not valid for the moment
                    || param.ParameterDataType != LmParameterDataType.Integer || !string.IsNullOrEmpty(param.Dimension))
                {
                    this.ConnectionErrorMessage = errMsg;
                    this.ConnectionErrorStatus = true;
                    break;
                }
            }

            // Registration happens even after an error, so the referenced names are still marked
            // for recompilation.
            if (parentModel is ModelType parentMtModel)
            {
                parentMtModel.UpdateCollectionOfParametersRequiringRecompile(paramNamesEnum.VectorParameters, parentMtModel.ParameterNames);
            }
        }

        /// <summary>
        /// Gets a value indicating whether IsIteratorStartDefined.
        /// </summary>
        private bool IsIteratorStartDefined
        {
            get { return !string.IsNullOrEmpty(this.startIteratorExpression); }
        }

        /// <summary>
        /// Gets a value indicating whether IsIteratorEndDefined.
        /// </summary>
        private bool IsIteratorEndDefined
        {
            get { return !string.IsNullOrEmpty(this.endIteratorExpression); }
        }

        /// <summary>
        /// Method to get the indexes of a given char in a given string 's'.
        /// </summary>
        /// <param name="s">input string</param>
        /// <param name="d">input char</param>
        /// <returns>List containing the indexes,at which the char occurs in the string.</returns>
        public static List<int> SplitPos(string s, char d)
        {
            List<int> pos = new List<int>();
            // Example: 'a.b.c' with '.' gives [1, 3]. An empty string or no occurrences gives an
            // empty list. Searching from current + 1 ensures each occurrence is recorded once.
            int offset = 0; // The position from where the search starts.
            int current;
            while ((current = s.IndexOf(d, offset)) != -1)
            {
                pos.Add(current);
                offset = current + 1;
            }

            return pos;
        }

        /// <summary>
        /// Gets or sets the connection from split position as list of integer objects
        /// </summary>
        public List<int> ConnectionFromSplitPos { get; set; }

        /// <summary>
        /// Gets or sets the connection to split position as list of integer objects
        /// </summary>
        public List<int> ConnectionToSplitPos { get; set; }

        /// <summary>
        /// Gets the type of ConnectionFrom. This can be Parameter, Variable, ModelType, PortType
        /// </summary>
        public ISimObject ConnectionFromType { get; protected set; }

        /// <summary>
        /// Gets the type of ConnectionTo. This can be Parameter, Variable, ModelType, PortType
        /// </summary>
        public ISimObject ConnectionToType { get; protected set; }

        /// <summary>
        /// Sets ConnectionFrom with an optional parameter to perform error checking.
        /// </summary>
        /// <param name="value">RelativeKey value either set-from UI, Clone or Load</param>
        /// <param name="doErrorChecking">Whether error checking needs to be performed, true by default</param>
        public void SetConnectionFrom(RelativeKey value, bool doErrorChecking = true)
        {
            // Parsing also updates the iterator expression property, and so revalidates, even when
            // the stripped key turns out equal and nothing below runs.
            RelativeKey newRelativeKey = this.ParseIteratorTokenInConnectionFrom(value);
            // Keys are compared after stripping, so only a change in the stripped path replaces
            // the key.
            if (!Equals(this.connectionFrom, newRelativeKey))
            {
                if (this.connectionFrom != null)
                {
                    // The outgoing key's cached object is released before the new key takes its
                    // place.
                    this.connectionFrom.PreviousSimObject = null;
                }

                this.connectionFrom = newRelativeKey;

                // Callers doing bulk loads can pass false to skip validation and run it once
                // afterwards.
                if (doErrorChecking)
                {
                    this.SetErrorMessage();
                }
            }
        }

        /// <summary>
        /// Sets ConnectionTo with an optional parameter to perform error checking.
        /// </summary>
        /// <param name="value">RelativeKey value either set-from UI, Clone or Load</param>
        /// <param name="doErrorChecking">Whether error checking needs to be performed, true by default</param>
        public void SetConnectionTo(RelativeKey value, bool doErrorChecking = true)
        {
            RelativeKey newRelativeKey = this.ParseIteratorTokenInConnectionTo(value);
            if (!Equals(this.connectionTo, newRelativeKey))
            {
                if (this.connectionTo != null)
                {
                    this.connectionTo.PreviousSimObject = null;
                }

                this.connectionTo = newRelativeKey;

                if (doErrorChecking)
                {
                    this.SetErrorMessage();
                }
            }
        }

        /// <summary>
        /// Checks for Iterator expression in given From Key. If found it strips off the expression and makes it ConnectionFromIteratorTokenExpression
        /// and returns RelativeKey on stripped off Key.
        /// </summary>
        /// <param name="connectionFromKey">RelativeKey connection from</param>
        /// <returns>RelativeKey connection from after stripping iterator expressions</returns>
        private RelativeKey ParseIteratorTokenInConnectionFrom(RelativeKey connectionFromKey)
        {
            RelativeKey connFrom = connectionFromKey;
            if (connFrom != null && IsIteratorTokenExist(connFrom))
            {
                string[] splitArray = StripOffIterator(connFrom);
                // A new key is built on the stripped path with the same parent. The caller's key
                // is not modified.
                connFrom = new RelativeKey(connectionFromKey.Parent, splitArray[0]);
                // Assigning through the property parses and compiles the expression and refreshes
                // the argument list.
                this.ConnectionFromIteratorTokenExpression = splitArray[1];
            }
            else
            {
                // A key without an iterator clears any earlier expression, so an old index does
                // not stay attached.
                this.ConnectionFromIteratorTokenExpression = null;
            }

            if (connFrom != null && connFrom.RelativePath != null)
            {
                // Split positions are computed on the stripped path, so they match the key that is
                // stored.
                this.ConnectionFromSplitPos = SplitPos(connFrom.RelativePath, '.');
            }

            return connFrom;
        }

        /// <summary>
        /// Checks for Iterator expression in given To Key. If found it strips off the expression and makes it ConnectionToIteratorTokenExpression
        /// and returns RelativeKey on stripped off Key.
        /// </summary>
        /// <param name="connectionToKey">RelativeKey connection to</param>
        /// <returns>RelativeKey connection to after stripping iterator expressions</returns>
        private RelativeKey ParseIteratorTokenInConnectionTo(RelativeKey connectionToKey)
        {
            RelativeKey connTo = connectionToKey;
            if (connTo != null && IsIteratorTokenExist(connTo))
            {
                string[] splitArray = StripOffIterator(connTo);
                connTo = new RelativeKey(connectionToKey.Parent, splitArray[0]);
                // Same as the From side: this property assignment compiles the To expression.
                this.ConnectionToIteratorTokenExpression = splitArray[1];
            }
            else
            {
                this.ConnectionToIteratorTokenExpression = null;
            }

            if (connTo != null && connTo.RelativePath != null)
            {
                // The positions refer to the stripped To path.
                this.ConnectionToSplitPos = SplitPos(connTo.RelativePath, '.');
            }

            return connTo;
        }

        /// <summary>
        /// Checks if the connection key contains an iterator or not, e.g. a.b[expr].c
        /// Condition to satisfy an iterator, for the token before the last '.':
        /// 1. must have only 1 '[' AND
        /// 2. must have only 1 ']' AND
        /// 3. must have at least one char between '[' and ']' AND
        /// 4. must not start with '[' AND
        /// 5. must end with ']'
        /// </summary>
        /// <param name="connectionKey">RelativeKey providing access to the required attribute i.e. From</param>
        /// <returns>True if connectionFrom or connectionTo is an iterator expression</returns>
        private static bool IsIteratorTokenExist(RelativeKey connectionKey)
        {
            ////The code below is parsing the relative path of connection to retrieve the special string "[expr]".
            bool isIterator = false;
            char[] separators = new char[] { '.' };
            string[] infoArray = connectionKey.RelativePath.Split(separators);
            if (infoArray.Length > 1)
            {
                // Only the token before the last '.' is checked. In 'a.b[i].c' that token is
                // 'b[i]'. An index on any earlier token is not recognised, and a single-token path
                // never has an iterator.
                string tokenwithIterator = infoArray[infoArray.Length - 2];

                if (tokenwithIterator.Count(c => c.Equals('[')) == 1)
                {
                    // Index of ']' greater than index of '[' + 1 requires at least one character
                    // between the brackets, so 'b[]' is rejected. The start and end checks reject
                    // '[0]' on its own and 'b[0]x'.
                    if (tokenwithIterator.Count(c => c.Equals(']')) == 1 && tokenwithIterator.IndexOf(']') > tokenwithIterator.IndexOf('[') + 1
                        && !StringUtilities.StartsWith(tokenwithIterator, '[') && StringUtilities.EndsWith(tokenwithIterator, ']'))
                    {
                        isIterator = true;
                    }
                }
            }

            return isIterator;
        }

        /// <summary>
        /// Strips off the iterator expression from the RelativeKey of connectionFrom or connectionTo
        /// </summary>
        /// <param name="connectionKey">Connection RelativeKey which may contain iterator expression</param>
        /// <returns>String array containing relative path of Connection from or to without iterator expression, iterator expression</returns>
        private static string[] StripOffIterator(RelativeKey connectionKey)
        {
            // Every slot stays null when the path has no '.'. Callers reach this only after
            // IsIteratorTokenExist has found at least two tokens.
            string[] retArrayIterationStripped = new string[3]; // arr[0]= From/To relative path without iterator expression, arr[1]= Iterator expression, arr[2]= the attribute name without [expr]
            char[] separators = new char[] { '.' };
            string[] infoArray = connectionKey.RelativePath.Split(separators);
            if (infoArray.Length > 1)
            {
                IEnumerable<string> enumerableStrings = infoArray[infoArray.Length - 2].Split('[');
                string frmAttribNoDims = enumerableStrings.First();
                infoArray[infoArray.Length - 2] = frmAttribNoDims; // removing the [expr] and keeping the attribute name
                retArrayIterationStripped[0] = string.Join(".", infoArray); // This is the relativepath without the iterator i.e. 'Outer_E.Tee[1].F' would be transformed to 'Outer_E.Tee.F'
                // Worked example: 'Outer_E.Tee[1].F' gives [0] = 'Outer_E.Tee.F', [1] = '1' and
                // [2] = 'Tee'. Only the text after the last '[' is kept, with every ']' removed.
                retArrayIterationStripped[1] = enumerableStrings.Last().Replace("]", string.Empty); // The iterator expression has the format  [expr] , so we need to eliminate the ']'
                retArrayIterationStripped[2] = frmAttribNoDims;
            }

            return retArrayIterationStripped;
        }

        /// <summary>
        /// This method checks if from and to are connectable or not.
        /// If not then it prints the error message and break.
        /// This method also handles error for models whose value is not defaulted.
        /// </summary>
        /// <typeparam name="T">generic parameter type.</typeparam>
        /// <param name="relativeKey">represents relative key path</param>
        /// <param name="cannotValidateFurther">Set to true if the connection object cannot be verified further e.g. submodel is deleted, etc.</param>
        /// <returns>Indicating whether the connection end point is invalid.</returns>
        private bool CheckifConnectionEndpointIsInvalid<T>(RelativeKey relativeKey, ref bool cannotValidateFurther)
        where T : class, ISimObject
        {
            bool connectionEndpointIsInvalid = false;
            string relativePath = relativeKey.RelativePath;
            // An object of the wrong kind for this connection type counts the same as an
            // unresolved one.
            T result = relativeKey.SimObject as T;
            if (result == null || CheckIfConnectionEndpointOwnerOrPedigreeDeletedOrInvalid(result, this.connectionParent.Owner, relativePath))
            {
                connectionEndpointIsInvalid = true;

                // Check if the TD ModelType param can not be resolved due to the param not being defaulted.
                (bool found, IParameter parameter) = ModelValidateMethods.ResolveNondefaultedModelTypeParam(this.ConnectionParent.Owner, relativePath, this is ConnectionStateModel);
                if (found)
                {
                    parameter.AddReferencedBy(this.ConnectionParent.ObjectId, ReferenceByType.ConnectedToModelTypeParameter);
                    cannotValidateFurther = true;
                    return false;
                }
                else if (this.ConnectionParent?.Owner is ILmModelBase modelBase && ModelValidateMethods.TryWithActualSubmodelTypeForThreeLevels(modelBase, relativePath))
                {
                    // i.e. the connection ends are on submodel that are missing from the drawing. In this case
                    // we can't validate the connection further. The concerned submodel would report the error
                    cannotValidateFurther = true;
                    return false;
                }
            }

            return connectionEndpointIsInvalid;
        }

        /// <summary>
        /// Examine whether the connection endpoint owner has been deleted or is has been moved down in hierarchy so as not to result in a valid connection e.g.
        /// <para/>
        /// <list type="number">
        /// <item>Connection from a.b deleted.</item>
        /// <item>Was previously connected from a.b.c to x. But a.b has been deleted so connection from a.b.c should be considered as invalid.</item>
        /// </list>
        /// </summary>
        /// <param name="connectionEndpoint">The connection side which has failed to resolve connection to port or variable since one of its ancestval attribute is missing.</param>
        /// <param name="connectionOwner">The owner model which has the missing ancestral attribute.</param>
        /// <param name="relativePath">The relative path o the connection.</param>
        /// <returns>True if the connection is invalid. False otherwise</returns>
        private static bool CheckIfConnectionEndpointOwnerOrPedigreeDeletedOrInvalid(ISimObject connectionEndpoint, ISimObject connectionOwner, string relativePath)
        {
            // The end is invalid when the owner is not an LmModelBase, or when no immediate owner
            // exists along the path, for example after an ancestor was deleted.
            return
                !(connectionOwner is LmModelBase connectionOwnerModelBase)
                || connectionOwnerModelBase.FindImmediateOwnerForAnyLevels(relativePath) == null;
        }

        /// <summary>
        /// Factory method for creating concrete connection instance
        /// </summary>
        /// <param name="connection">Instance of Connection</param>
        /// <param name="connectionType">Type of connection to be created</param>
        /// <param name="connectionFrom">From of connection</param>
        /// <param name="connectionTo">To of connection</param>
        /// <returns>Concrete connection type instance</returns>
        private static ConnectionState CreateConnectionState(IConnection connection, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo)
        {
            // The connection type must match exactly, including case. Any other value throws
            // ArgumentException.
            switch (connectionType)
            {
                case "Variable":
                    return new ConnectionStateVariable(connection, connectionFrom, connectionTo);
                case "Parameter":
                    return new ConnectionStateParameter(connection, connectionFrom, connectionTo);
                case "Port":
                    return new ConnectionStatePort(connection, connectionFrom, connectionTo);
                case "Model":
                    return new ConnectionStateModel(connection, connectionFrom, connectionTo);
                default:
                    throw new ArgumentException(
                        string.Format(CultureInfo.InvariantCulture, "Invalid connection type {0}.", connectionType));
            }
        }

        /// <summary>
        /// Factory method for creating concrete connection instance
        /// </summary>
        /// <param name="connectionParent">Instance of ConnectionParent</param>
        /// <param name="sourceConnectionState">ConnectionState object from which connection should be cloned.</param>
        /// <param name="connectionType">Type of connection to be created</param>
        /// <param name="connectionFrom">From of connection</param>
        /// <param name="connectionTo">To of connection</param>
        /// <returns>Concrete connection type instance</returns>
        private static ConnectionState CreateConnectionState(IConnection connectionParent, IConnectionState sourceConnectionState, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo)
        {
            // This uses the same type names as the overload without a source, but these
            // constructors copy the source's expressions after parsing the keys.
            switch (connectionType)
            {
                case "Variable":
                    return new ConnectionStateVariable(connectionParent, sourceConnectionState, connectionFrom, connectionTo);
                case "Parameter":
                    return new ConnectionStateParameter(connectionParent, sourceConnectionState, connectionFrom, connectionTo);
                case "Port":
                    return new ConnectionStatePort(connectionParent, sourceConnectionState, connectionFrom, connectionTo);
                case "Model":
                    return new ConnectionStateModel(connectionParent, sourceConnectionState, connectionFrom, connectionTo);
                default:
                    throw new ArgumentException(
                        string.Format(CultureInfo.InvariantCulture, "Invalid connection type {0}.", connectionType));
            }
        }
    }
}
