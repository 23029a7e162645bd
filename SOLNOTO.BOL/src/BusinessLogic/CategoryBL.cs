using System.Collections.Specialized;
using Activa.CoolStorage;
using SOLNOTO.BOL.Base;
using SOLNOTO.BOL.Properties;
using SOLNOTO.COMMONLIB;
using SOLNOTO.DOMAIN;
using SOLNOTO.INTERFACES;
using SOLNOTO.INTERFACES.BusinessLogic;

namespace SOLNOTO.BOL.BusinessLogic
{
    public class CategoryBL : BusinessBase<Category>, ICategoryBL
    {
        /// <summary>
        /// Gets or sets Categories
        /// </summary>
        public CSList<Category> Categories
        {
            get { return _currentObjectList; }
            set { _currentObjectList = value; }
        }

        /// <summary>
        /// Gets rules violations
        /// </summary>
        public StringCollection BrokenRules
        {
            get { return BusinessRuleObject.BrokenRules; }
        }

        /// <summary>
        /// Initailizes instance memebers
        /// </summary>
        public CategoryBL()
        {
            // The data service is named by a setting of the form "assembly,type", so the data
            // layer can be changed in config without editing this class.
            base.ServiceName = Settings.Default.CategoryDataService;
            _dbConcHandler = new DbConcurrencyHandler<Category>();
            
            // set business rules
            BusinessRuleObject = new CategoryRules();
            // The rules object calls back into this instance, which it needs to run the uniqueness
            // query through GetObjectData.
            BusinessRuleObject.BusinessObject = this;
        }

        /// <summary>
        /// Gets all data
        /// </summary>
        public void GetAll()
        {
            Categories = (CSList<Category>)GetObjectData(null, Predicates.CategoriesGetAll);

            // The snapshot is rebuilt on each load so it holds only the categories just fetched
            // and never keeps entries from an earlier load.
            if (_originalObjectList.Count > 0)
                _originalObjectList.Clear();

            foreach (Category _category in Categories)
                _originalObjectList.Add(_category);
        }

        /// <summary>
        /// Filters categories by name. Returns filtered data position.
        /// </summary>
        /// <param name="p_categoryName">name to be searched</param>
        /// <returns>filter result position</returns>
        public int FilterByCategoryName(string p_categoryName)
        {
            // The trailing % makes this a prefix match, so "Bev" matches "Beverages". An empty
            // argument matches every category, and the first category in the list is then chosen.
            CSList<Category> filter = Categories.FilteredBy("CategoryName LIKE @CategoryName", "@CategoryName", p_categoryName + "%");

            return GetFilterPosition(filter);
        }

        /// <summary>
        /// Filters categories by description. Returns filtered data position.
        /// </summary>
        /// <param name="p_description">description to be searched</param>
        /// <returns>filter result position</returns>
        public int FilterByDescription(string p_description)
        {
            CSList<Category> filter = Categories.FilteredBy("Description LIKE @Description", "@Description", p_description + "%");

            return GetFilterPosition(filter);
        }

        /// <summary>
        /// Updates modified data back to database
        /// </summary>
        /// <returns>affected rows</returns>
        public override int Persist()
        {
            // The concurrency handler is an out parameter, so the base call replaces it, and later
            // saves use whatever instance it leaves here.
            base.AffectedRows = base.PersistObjectData(Predicates.CategoriesPersist, out _dbConcHandler);

            return base.AffectedRows;
        }

        /// <summary>
        /// Gets current position by filtered result
        /// </summary>
        /// <param name="p_filter">filtered result</param>
        /// <returns>current position</returns>
        private int GetFilterPosition(CSList<Category> p_filter)
        {
            // Only the first filter match counts. Its position is found by scanning the full list
            // in order, so this returns an index into Categories.
            if (p_filter.Count > 0)
            {
                int index = 0;

                foreach (Category _Category in this.Categories)
                {
                    // This compares with == on Category, so a match depends on how Category
                    // defines equality.
                    if (p_filter[0] == _Category)
                        return index;

                    index += 1;
                }
            }

            // -1 means no category matched, either because the filter was empty or because its
            // first item is not in Categories.
            return -1;
        }
    }
}
