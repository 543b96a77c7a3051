using System.Data;

namespace MediaAssistant.DAL
{
    public static class EntityObjectExtension
    {
        /// <summary>
        /// Returns true only for Modified or Unchanged entities; Added, Deleted and Detached return
        /// false.
        /// </summary>
        public static bool CanModify(this LibraryItem source)
        {
            return source.EntityState == EntityState.Modified || source.EntityState == EntityState.Unchanged;
        }
    }
}
