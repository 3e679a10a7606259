namespace AbstractSaaSTemplate.Web.UI.Helpers
{
    using System;
    using Application.Localization;
    using Domain.Exceptions;

    /// <summary>
    /// Exception launched when trying to create a javascript tag with a javascript type that cannot accept the
    /// controller name as attribute
    /// </summary>
    [global::System.Serializable]
    public class JavaScriptTypeCannotAcceptControllerNameException : Domain.Exceptions.ApplicationException
    {        
        /// <summary>
        /// Default constructor
        /// </summary>
        public JavaScriptTypeCannotAcceptControllerNameException()
        {            
        }

        /// <summary>
        /// Built with type and controller name values that defines the causes for the exception
        /// </summary>
        /// <param name="type">The javascript type</param>
        /// <param name="controllerName">The controller name</param>
        public JavaScriptTypeCannotAcceptControllerNameException(JavaScriptType type, string controllerName)
            : this(FormatMessage(type, controllerName))
        {
            // These are set here, after the chained constructor has already built the message from
            // the same arguments, and restored by the serialization constructor.
            JavaScriptType = type;
            ControllerName = controllerName;
        }

        /// <summary>
        /// Constructor based on an error message
        /// </summary>
        /// <param name="message">The error message</param>
        public JavaScriptTypeCannotAcceptControllerNameException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Builds the exception with an error message and the inner exception that caused this
        /// </summary>
        /// <param name="message">The error message</param>
        /// <param name="inner">the inner exception that caused this one to be thrown</param>
        public JavaScriptTypeCannotAcceptControllerNameException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Initializes an instance based on <paramref name="info"/> and <paramref name="context"/>
        /// </summary>
        /// <param name="info">A SerializationInfo instance needed for byte serialization</param>
        /// <param name="context">A StreamingContext instance needed for byte serialization</param>
        protected JavaScriptTypeCannotAcceptControllerNameException(
          global::System.Runtime.Serialization.SerializationInfo info,
          global::System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            JavaScriptType = (JavaScriptType)info.GetValue("Type", typeof(JavaScriptType));
            ControllerName = info.GetString("ControllerName");
        }

        /// <summary>
        /// Gets the javascript type that was sent as a parameter that is now the cause of the exception
        /// </summary>
        public JavaScriptType JavaScriptType { get; private set; }

        /// <summary>
        /// Gets the ControllerName value that was sent as a parameter that is now the cause of the exception
        /// </summary>
        public string ControllerName { get; private set; }
        
        /// <summary>
        /// Populates a SerializationInfo instance with the data needed to serialize this exception.
        /// </summary>
        /// <param name="info">A SerializationInfo instance needed for byte serialization</param>
        /// <param name="context">A StreamingContext instance needed for byte serialization</param>
        [global::System.Security.Permissions.SecurityPermission(
            global::System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(
            global::System.Runtime.Serialization.SerializationInfo info,
            global::System.Runtime.Serialization.StreamingContext context)
        {
            // Checked before any value is written, so a null info fails with the parameter name
            // and nothing is added.
            if (info == null)
            {
                throw new global::System.ArgumentNullException("info");
            }

            // The script type is stored under the key "Type", not under its property name. The
            // base call then adds the message and the other inherited state.
            info.AddValue("Type", JavaScriptType);
            info.AddValue("ControllerName", this.ControllerName);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Format the exceptions message based on the javascript type and the controller name values       
        /// </summary>
        /// <param name="type">The javascript type</param>
        /// <param name="controllerName">The controller name</param>
        /// <returns>The message for the exception based on the javascript type and the controller name values</returns>
        private static string FormatMessage(JavaScriptType type, string controllerName)
        {
            var message = string.Empty;
            // UX is the one type that needs a controller name, so for it the message reports a
            // missing value and leaves the controller name out. Every other type rejects any
            // controller name at all.
            if (type == JavaScriptType.UX)
            {
                // The message is formatted in the UI culture of the thread that creates the
                // exception, so its language follows that thread.
                message = string.Format(
                    System.Globalization.CultureInfo.CurrentUICulture,
                    Messages.TheJavascriptTypeXCannotAcceptAnEmptyValueForControllerName,
                    type);
            }
            else
            {
                // The type fills the first placeholder and the controller name the second.
                message = string.Format(
                    System.Globalization.CultureInfo.CurrentUICulture,
                    Messages.TheJavascriptTypeXCannotAcceptAnyValueForControllerNameY,
                    type,
                    controllerName);
            }

            return message;
        }
    }
}
