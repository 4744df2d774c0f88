/*
 * Finds and calls a public instance method by name at run time. Matching ignores case and keeps
 * only methods whose parameters take the given arguments. When several fit, the one with the
 * fewest parameters is chosen, and any missing trailing parameters get their declared defaults.
 */
using System;
using System.Linq;
using System.Reflection;

namespace PrileTor.CRUDS.Repository
{
    /// <summary>
    /// Runs the public method of a repository that a named operation targets.
    /// </summary>
    internal static class MethodDispatcher
    {
        /// <summary>
        /// Calls the public instance method named target (any case) whose parameters take the
        /// arguments; throws MissingMethodException when there is none.
        /// </summary>
        public static object Invoke(object repository, string target, params object[] arguments)
        {
            // When several overloads fit, the shortest parameter list wins: with Find(string) and
            // Find(string, int n = 5), a single string argument picks Find(string). Ties between
            // equal lengths fall to GetMethods order, which .NET does not guarantee.
            MethodInfo method = repository.GetType()
                .GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name.Equals(target, StringComparison.OrdinalIgnoreCase) && Accepts(m.GetParameters(), arguments))
                .OrderBy(m => m.GetParameters().Length)
                .FirstOrDefault();
            if (method == null)
            {
                throw new MissingMethodException(repository.GetType().Name, target);
            }

            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                // Parameters past the given arguments take their declared defaults; Accepts has
                // already checked that every one of them is optional.
                values[i] = i < arguments.Length ? arguments[i] : parameters[i].DefaultValue;
            }

            try
            {
                return method.Invoke(repository, values);
            }
            catch (TargetInvocationException ex)
            {
                // Throws the called method's own exception instead of the reflection wrapper, so
                // callers can catch its real type.
                throw ex.InnerException;
            }
        }

        private static bool Accepts(ParameterInfo[] parameters, object[] arguments)
        {
            // Rejects a method that has fewer parameters than there are arguments, or that leaves
            // a required parameter without an argument.
            if (parameters.Length < arguments.Length || parameters.Skip(arguments.Length).Any(p => !p.IsOptional))
            {
                return false;
            }
            for (int i = 0; i < arguments.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                // A null argument fits any reference type or Nullable<T>, but not a plain value
                // type. A non-null argument must be an instance of the parameter type, so there is
                // no numeric widening: an int argument does not match a long parameter.
                if (arguments[i] == null ? type.IsValueType && Nullable.GetUnderlyingType(type) == null : !type.IsInstanceOfType(arguments[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
