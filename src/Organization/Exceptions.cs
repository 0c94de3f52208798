/*
 * Groups two parameterless exception types, nested so callers name them as
 * Exceptions.UserNotFoundException and Exceptions.DepartmentNotFoundException; neither adds a
 * message or data.
 */
using System;

namespace Organization
{
    public class Exceptions
    {
        public Exceptions()
        {
        }
        #region Exceptions Define
        public class UserNotFoundException : Exception
        {
            public UserNotFoundException()
                : base()
            {
            }
        }
        public class DepartmentNotFoundException : Exception
        {
            public DepartmentNotFoundException()
                : base()
            {
            }
        }
        #endregion
    }
}
