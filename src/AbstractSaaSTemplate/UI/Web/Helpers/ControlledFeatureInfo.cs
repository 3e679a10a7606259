using AbstractSaaSTemplate.Domain.Models.Enumerators;

namespace AbstractSaaSTemplate.UI.Web.Helpers
{
    /// <summary>
    /// Represents a controlled feature, the access levels that reach it and its landing action.
    /// </summary>
    public class ControlledFeatureInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlledFeatureInfo"/> class.
        /// </summary>
        /// <param name="feature">The feature.</param>
        /// <param name="levels">The access levels that reach the feature.</param>
        /// <param name="controllerName">The name of the controller of the landing action.</param>
        /// <param name="actionName">The name of the landing action.</param>
        public ControlledFeatureInfo(ControlledFeatures feature, AccessLevels levels, string controllerName, string actionName)
        {
            Feature = feature;
            Levels = levels;
            ControllerName = controllerName;
            ActionName = actionName;
        }

        /// <summary>
        /// Gets the feature.
        /// </summary>
        public ControlledFeatures Feature { get; private set; }

        /// <summary>
        /// Gets or sets the access levels that reach the feature.
        /// </summary>
        public AccessLevels Levels { get; set; }

        /// <summary>
        /// Gets or sets the name of the controller of the landing action.
        /// </summary>
        public string ControllerName { get; set; }

        /// <summary>
        /// Gets or sets the name of the landing action.
        /// </summary>
        public string ActionName { get; set; }
    }
}
