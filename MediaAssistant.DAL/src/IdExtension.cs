/*
 * Issues sequential integer ids per entity type: the first call for a type reads the highest
 * stored Id, and later calls increment an in-memory counter under one lock shared by all types.
 */
using System;
using System.Collections.Generic;
using System.Data.Objects;
using System.Linq;

namespace MediaAssistant.DAL
{
    public static class IdExtension
    {
        private static readonly Dictionary<Type, int> IdDictionary = new Dictionary<Type, int>();

        public static int GetNextId<T>(this ObjectSet<T> objects) where T : class, IId
        {
            lock (IdDictionary)
            {
                int id;
                Type type = typeof (T);
                if (!IdDictionary.ContainsKey(type))
                {
                    var entity = objects.OrderByDescending(u => u.Id).FirstOrDefault();
                    // An empty set starts at 1; otherwise, for example, a highest Id of 7 yields
                    // 8.
                    id = ((entity == default(T)) ? 1 : entity.Id + 1);
                    IdDictionary.Add(type, id);
                }
                else
                {
                    // This branch does not query the store again, so rows added elsewhere are not
                    // seen.
                    id = IdDictionary[type] + 1;
                    IdDictionary[type] = id;
                }
                return id;
            }
        }
    }
}
