/*
 * Declares a callback signature that carries a text message together with event arguments.
 */
using System;

namespace DataAccess.Repositories.OfficeAccounting
{
    public delegate void MessagingDelegate(string message, EventArgs eventArguments);
}
