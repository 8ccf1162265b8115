/*
 * Defines the exceptions this database layer raises, all derived from DatabaseException with
 * internal constructors so only this assembly creates them; the version, signature and corruption
 * types carry fixed messages, while the general form wraps an inner exception.
 */
using System;


namespace RALVOVIA.Databases
{
   public class DatabaseException : Exception
   {
      internal DatabaseException(string message, Exception innerException)
         : base(message, innerException)
      {
      }

      internal DatabaseException(Exception innerException)
         : base("Database general exception", innerException)
      {
      }
   }

   public class DatabaseVersionException : DatabaseException
   {
      internal DatabaseVersionException()
         : base("Database has an unexpected version number.", null)
      {
      }
   }

   public class DatabaseSignatureException : DatabaseException
   {
      internal DatabaseSignatureException()
         : base("File has invalid signature; not a database.", null)
      {
      }
   }

   public class DatabaseCorruptedException : DatabaseException
   {
      internal DatabaseCorruptedException(Exception innerException)
         : base("Database is corrupted", innerException)
      {
      }

      /// <summary>
      /// Used when a check finds bad data rather than when a lower-level exception is caught, so
      /// there is no inner exception.
      /// </summary>
      internal DatabaseCorruptedException()
         : this(null)
      {
      }
   }
}
