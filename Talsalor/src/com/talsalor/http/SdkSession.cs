/*
 * Declares the calls made for a signed-in parent as abstract tasks, and stores the service, e-mail
 * and password that subclasses need to make those calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.talsalor.model;
using Talsalor.http;
using Talsalor.Services;

namespace com.talsalor.http
{
    /// <summary>
    /// Calls made for the signed-in parent with the credentials the session was opened with.
    /// </summary>
    public abstract class SdkSession
    {
        protected ISdkService impl;
        protected string email, password;
        protected ILoggerService logger;

        protected SdkSession(ISdkService impl, string email, string password)
        {
            this.impl = impl;
            this.email = email;
            this.password = password;
        }

        /// <summary>
        /// Callers pass the parent, child and limit ids of the stored account, as the home screen's
        /// refresh does.
        /// </summary>
        public abstract Task<Limit> getLimit(Guid parentId, Guid childId, Guid limitId);

        public abstract Task<List<Talsalor.ViewModels.Transaction>> getTransactionHistory(Guid parentId, Guid childId);
    }
}
