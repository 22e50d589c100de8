/*
 * Declares a delegate type for handlers that take one untyped parameter.
 */
using System.Runtime.Remoting.Messaging;

namespace SecureMail
{
    delegate void AsyncHandler(object param);
}
