/*
 * Reads and writes Category records through CoolStorage objects for the data portal. GetObjectData
 * picks a query by predicate, either listing all categories or checking whether a name is free.
 * PersistObjectData saves or deletes every category in a passed list inside one read-committed
 * transaction and returns how many it processed.
 */
using Activa.CoolStorage;
using SOLNOTO.COMMONLIB;
using SOLNOTO.DATAPORTAL.Server;
using SOLNOTO.DOMAIN;
using SOLNOTO.RESOURCELIBRARY;
using System;
using System.Collections.Generic;
using System.Data;

namespace SOLNOTO.DAL.DataServices
{
    public class CategoryDataService : DataService<Category>
    {
        private CategoryDataService()
        {
        }

        private object CategoriesGetAll()
        {
            return CSObject<Category, int>.List();
        }

        /// <summary>
        /// Criteria index 0 holds the category ID to exclude, parsed as an int, and index 1 holds
        /// the name. The method returns true when no other record has that name, so a record keeps
        /// its own name.
        /// </summary>
        private object IsUniqueCategoryName(List<string> p_criteria)
        {
            int categoryID = Convert.ToInt32(p_criteria[0]);
            string categoryName = p_criteria[1];

            Category category = CSObject<Category>.ReadFirst(
                "CategoryID <> @CategoryID AND CategoryName=@CategoryName",
                "@CategoryID", categoryID,
                "@CategoryName", categoryName);

            if (category == null)
                return true;
            else
                return false;
        }

        public override object GetObjectData(object p_criteria, Predicates p_predicate)
        {
            try
            {
                switch (p_predicate)
                {
                    case Predicates.CategoriesGetAll:
                        return CategoriesGetAll();

                    case Predicates.IsUniqueCategoryName:
                        return IsUniqueCategoryName((List<string>)p_criteria);

                    default:
                        // Any other predicate throws, with the localized error text followed by
                        // the predicate in brackets.
                        throw new Exception(String.Format("{0} [{1}]", ResourceParser.GetResourceString("INVALIDPREDICATE", "rsErr"), p_predicate));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override int PersistObjectData(ref object p_object, Predicates p_predicate, out DbConcurrencyHandler<Category> p_dbConcHandler)
        {
            // The counter starts from zero on each call, so the returned count covers only this
            // batch.
            this.AffectedRecords = 0;
            p_dbConcHandler = new DbConcurrencyHandler<Category>();
            using (CSTransaction transaction = new CSTransaction(IsolationLevel.ReadCommitted))
            {
                // The count is taken before the loop, so it sets the number of iterations.
                int count = (p_object as CSList<Category>).Count;
                int commitPos = 0;
                while (count > 0)
                {
                    Category category = (p_object as CSList<Category>)[commitPos];
                    // commitPos advances only after a save, so a deleted item is expected to leave
                    // its slot to the next one. For the list [A marked for delete, B], A is
                    // deleted at slot 0, B is then saved at slot 0, and the method returns 2.
                    if (category.IsMarkedForDelete)
                    {
                        category.Delete();
                    }
                    else
                    {
                        category.Save();
                        commitPos++;
                    }

                    this.AffectedRecords++;
                    count--;

                }

                // The commit comes only after the whole list is processed, so a failure on any
                // item skips it.
                transaction.Commit();
            }

            return this.AffectedRecords;
        }
    }
}
