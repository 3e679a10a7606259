/*
 * Handles sign-in, sign-out, password change, culture change and user management for the web UI.
 * Each action works through the membership service and repository injected by the constructor. The
 * service supplies the active user and performs logon, logout, credential and culture changes,
 * while the repository lists and saves users. POST actions validate the bound form, add model
 * errors on failure and hand the same form back to Result so the view can show it again. User
 * editing is limited to what GetUsers returns for the active user's id and access level.
 */
namespace AbstractSaaSTemplate.UI.Web.Controllers
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using AbstractSaaSTemplate.Application.Localization;
    using AbstractSaaSTemplate.Application.Mvc;
    using AbstractSaaSTemplate.Domain.Repositories;
    using AbstractSaaSTemplate.Domain.Services;
    using AbstractSaaSTemplate.UI.Web.Filters.Actions.Loaders;
    using AbstractSaaSTemplate.UI.Web.Filters.Actions.Security;
    using AbstractSaaSTemplate.UI.Web.Models.User;
    using AbstractSaaSTemplate.Domain.Models.Enumerators;

    public sealed class UserController : ApplicationController
    {
        /* Constructor */
        /* ----------- */
        public UserController(IMembershipService serviceForMembership, IMembershipRepository repositoryForMembership)
        {
            this.ServiceForMembership = serviceForMembership;
            this.RepositoryForMembership = repositoryForMembership;
        }

        /* Properties */
        /* ---------- */
        public IMembershipService ServiceForMembership { get; private set; }
        public IMembershipRepository RepositoryForMembership { get; private set; }

        /* LogOn methods */
        /* ------------- */
        [HttpGet]
        public ActionResult LogOn()
        {
            return Result();
        }

        /// <summary>
        /// Requires a valid antiforgery token; on success it follows returnUrl only when
        /// Url.IsLocalUrl accepts it, otherwise it goes to Home/Index, so an off-site returnUrl is
        /// never followed.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult LogOn(LogOnForm input, String returnUrl)
        {
            // A null form is rejected with an exception instead of a view.
            if (input == null)
                throw new ArgumentNullException("input");

            //Explicitly call for model validation before TryValidateModel if not yet validated.
            if (ModelState.IsValid)
                TryValidateModel(input);

            // Checked again because TryValidateModel may have added errors since the first check.
            if (ModelState.IsValid)
            {
                var loggedOn = ServiceForMembership.LogOn(input.Login, input.Password, input.RememberMe);

                if (loggedOn)
                {
                    if (Url.IsLocalUrl(returnUrl))
                        return Redirect(returnUrl);

                    return RedirectToAction("Index", "Home");
                }
                else
                {
                    // The empty key attaches the message to the whole form rather than to one
                    // field, so it shows in a validation summary.
                    ModelState.AddModelError(String.Empty, Messages.NotPossibleToAuthenticate);
                }
            }

            //If it arrives here, render view again with input passed.
            return Result(input);
        }

        /* LogOff/SignOut methods */
        /* ---------------------- */
        [HttpGet]
        public ActionResult LogOff()
        {
            // Always returns to Home/Index after logging out, whatever page the request came from.
            ServiceForMembership.LogOut();

            return RedirectToAction("Index", "Home");
        }

        /* ChangePassword methods */
        /* ---------------------- */
        [LoadPasswordLength]
        [Authorize]
        public ActionResult ChangePassword()
        {
            return Result();
        }

        /// <summary>
        /// Authorize guarantees a signed-in user here, and LoadPasswordLength fills
        /// ViewBag.PasswordLength so a re-rendered form can still show the minimum length.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [Authorize]
        [LoadPasswordLength]
        public ActionResult ChangePassword(ChangePasswordForm input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            //Explicitly call for model validation before TryValidateModel if not yet validated.
            if (ModelState.IsValid)
                TryValidateModel(input);

            if (ModelState.IsValid)
            {
                // The service reports only success or failure, so the single message below has to
                // name both possible causes.
                var passwordChanged = ServiceForMembership.ChangeCredentials(User.Identity.Name, input.OldPassword, input.NewPassword);

                // Success redirects to a separate page, so refreshing the browser does not
                // resubmit the password change.
                if (passwordChanged)
                    return RedirectToAction("ChangePasswordSuccess");

                ModelState.AddModelError(String.Empty, "The current password is incorrect or the new password is invalid.");
            }

            //If it arrives here, render view again with input passed.
            return Result(input);
        }

        [HttpGet]
        public ActionResult ChangePasswordSuccess()
        {
            return Result();
        }

        /* ChangeCulture methods */
        /* --------------------- */
        [HttpGet]
        [LoadCulturesAvailable]
        public ActionResult ChangeCulture(String currentControllerName, String currentActionName)
        {
            // Carries the page the user came from to the view so it can be posted back; the
            // LoadCulturesAvailable filter also runs on this action.
            dynamic jsonResult = new System.Dynamic.ExpandoObject();
            jsonResult.Controller = currentControllerName;
            jsonResult.Action = currentActionName;

            return Result(jsonResult);
        }

        [HttpPost]
        [LoadCulturesAvailable]
        public ActionResult ChangeCulture(String currentControllerName, String currentActionName, String cultureName)
        {
            // A null, empty or whitespace culture name throws before anything is changed.
            if (String.IsNullOrWhiteSpace(cultureName))
                throw new ArgumentNullException("cultureName");

            // When binding reported errors, the culture is left unchanged, but the JSON response
            // below is still sent.
            if (ModelState.IsValid)
            {
                //Changes user culture.
                var login = default(String);
                // Anonymous visitors have no active user, so ChangeCulture is then called with a
                // null login.
                var activeUser = ServiceForMembership.ActiveUser;
                if (activeUser != null)
                    login = activeUser.Credentials.Login;

                ServiceForMembership.ChangeCulture(login, cultureName);
            }

            // Missing route parts fall back to Home/Index; for example, controller User with a
            // blank action yields the URL of User/Index.
            if (String.IsNullOrWhiteSpace(currentControllerName))
                currentControllerName = "Home";
            if (String.IsNullOrWhiteSpace(currentActionName))
                currentActionName = "Index";

            var currentUrl = Url.Action(currentActionName, currentControllerName);

            var appUri = Request.Url;

            // Builds an absolute URL from the request's scheme and authority plus the app-absolute
            // action path, e.g. https + :// + host:port + /User/ChangePassword, and returns it
            // with the chosen culture name.
            return Json(new
            {
                cultureName = cultureName,
                url = appUri.Scheme + Uri.SchemeDelimiter + appUri.Authority + VirtualPathUtility.ToAbsolute(currentUrl)
            });
        }

        /* Service methods */
        /* --------------- */
        [FeatureAuthorization(AccessLevels.Distributor | AccessLevels.Tenant | AccessLevels.Account, ControlledFeatures.UsersManagement, true)]
        [HttpGet]
        public ActionResult ListUsers()
        {
            var activeUser = ServiceForMembership.ActiveUser;
            var activeUserAccessLevel = activeUser.AccessLevel;
            // Typed as a sequence of User so that the result of either GetUsers overload can be
            // assigned.
            var users = default(System.Collections.Generic.IEnumerable<Domain.Models.Entities.User>);

            //If user is a system administrator, all users should be loaded.
            if (activeUserAccessLevel == AccessLevels.Distributor)
            {
                users = RepositoryForMembership.GetUsers(activeUserAccessLevel);
            }
            else
            {
                // Tenant and account users pass their own id along with their level.
                users = RepositoryForMembership.GetUsers(activeUser.Id, activeUserAccessLevel);
            }

            return Result(users);
        }

        [FeatureAuthorization(AccessLevels.Distributor | AccessLevels.Tenant | AccessLevels.Account, ControlledFeatures.UsersManagement)]
        [HttpGet]
        public ActionResult CreateOrEditUser(int? id)
        {
            // Stays null unless the id matches a user the active user can see, so an unknown or
            // hidden id such as 42 opens a blank create form rather than a 404.
            CreateOrEditUserForm inputResult = null;

            if (id != null)
            {
                // Only a user the active user may list is shown.
                var activeUser = ServiceForMembership.ActiveUser;
                // Uses the active user's id even for distributors, unlike ListUsers, which uses
                // the level-only overload for them.
                var user = RepositoryForMembership.GetUsers(activeUser.Id, activeUser.AccessLevel).FirstOrDefault(d => d.Id == id.Value);
                if (user != null)
                {
                    // The constructor receives Administrator and Operator combined as flags; the
                    // blank form below uses the parameterless constructor instead.
                    inputResult = new CreateOrEditUserForm(AccessRoles.Administrator | AccessRoles.Operator);
                    inputResult.FirstName = user.FirstName;
                    inputResult.LastName = user.LastName;
                    inputResult.EmailAddress = user.EmailAddress;
                    // The password is never copied into the form; a blank password on post keeps
                    // the stored one.
                    inputResult.Login = user.Credentials.Login;
                    inputResult.CultureName = user.Culture.Name;
                    inputResult.IsDisabled = user.IsDisabled;
                }
            }

            if (inputResult == null)
                inputResult = new CreateOrEditUserForm();

            return Result(inputResult);
        }

        [FeatureAuthorization(AccessLevels.Distributor | AccessLevels.Tenant | AccessLevels.Account, ControlledFeatures.UsersManagement)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult CreateOrEditUser(long? id, CreateOrEditUserForm input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            //Explicitly call for model validation before TryValidateModel if not yet validated.
            if (ModelState.IsValid)
                TryValidateModel(input);

            if (ModelState.IsValid)
            {
                var user = default(Domain.Models.Entities.User);
                var activeUser = ServiceForMembership.ActiveUser;

                // Only a user the active user may list can be edited.
                if (id != null)
                {
                    // An id the active user cannot see ends in 404 instead of falling through to
                    // creating a new user.
                    user = RepositoryForMembership.GetUsers(activeUser.Id, activeUser.AccessLevel).FirstOrDefault(d => d.Id == id);
                    if (user == null)
                        return HttpNotFound();
                }

                // Reached only for a create, when no id was posted; the new user gets the active
                // user's access level.
                if (user == null)
                {
                    // A new user needs a password.
                    if (String.IsNullOrWhiteSpace(input.Password))
                    {
                        // Keyed to Password so the error shows beside that field; the message is
                        // formatted in the current UI culture with the localized field name.
                        ModelState.AddModelError("Password", String.Format(System.Globalization.CultureInfo.CurrentUICulture, Messages.TheFieldXIsRequired, Expressions.Password));
                        return Result(input);
                    }

                    user = new Domain.Models.Entities.User();
                    user.AccessLevel = activeUser.AccessLevel;
                }

                user.FirstName = input.FirstName;
                user.LastName = input.LastName;
                user.EmailAddress = input.EmailAddress;
                user.IsDisabled = input.IsDisabled;

                if (String.IsNullOrWhiteSpace(input.CultureName))
                {
                    // A blank culture falls back to the request's current UI culture; otherwise
                    // GetCultureInfo throws CultureNotFoundException for an unknown name.
                    user.Culture = System.Globalization.CultureInfo.CurrentUICulture;
                }
                else
                {
                    user.Culture = System.Globalization.CultureInfo.GetCultureInfo(input.CultureName);
                }

                user.Credentials.Login = input.Login;
                // A blank password on edit keeps the current one.
                if (!String.IsNullOrWhiteSpace(input.Password))
                    user.Credentials.SetPassword(input.Password);

                // One repository call covers both new and existing users, after which the browser
                // goes back to ListUsers.
                RepositoryForMembership.AddOrUpdateUser(user);

                return RedirectToAction("ListUsers");
            }
            else
            {
                //If it arrives here, render view again with input passed.
                return Result(input);
            }
        }
    }
}
