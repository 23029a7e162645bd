using System;
using SOLNOTO.BOL.Base;
using SOLNOTO.DOMAIN;
using SOLNOTO.RESOURCELIBRARY;
using SOLNOTO.COMMONLIB;
using System.ComponentModel;
using System.Collections.Generic;

namespace SOLNOTO.BOL.BusinessLogic
{
    public class CategoryRules : BusinessRule<Category>
    {
        /// <summary>
        /// Initializes the required fields
        /// </summary>
        public CategoryRules()
        {
            RequiredFields.Add("CategoryName");
            RequiredFields.Add("Description");
        }

        /// <summary>
        /// Checks for the spesific business rule
        /// </summary>
        /// <param name="p_domainObject">object to be validated</param>
        /// <param name="p_lineNumber">line number under validation</param>
        public override void CheckRulesHook(Category p_domainObject, int p_lineNumber)
        {
            try
            {
                string PK_CategoryID = string.Empty;
                string _categoryName = string.Empty;

                PropertyDescriptorCollection oPropDescCol = TypeDescriptor.GetProperties(p_domainObject);

                PropertyDescriptor oPropDesc = oPropDescCol.Find("CategoryID", true);

                if (oPropDesc != null)
                {
                    // The ID is checked together with the name, presumably so the record can be
                    // told apart from other records that use the same name.
                    PK_CategoryID = oPropDesc.GetValue(p_domainObject).ToString();
                }
                else
                {
                    // The property lookup ignores case. If the property is missing, validation
                    // stops with an exception instead of adding a broken rule.
                    throw new Exception(String.Format(ResourceParser.GetResourceString("PROPERTYNOTFOUND", "rsErr"), "CategoryID"));
                }

                oPropDesc = oPropDescCol.Find("CategoryName", true);

                if (oPropDesc != null)
                {
                    // A name left null is checked as "", so only the required-field rule reports it.
                    _categoryName = Convert.ToString(oPropDesc.GetValue(p_domainObject));
                }
                else
                {
                    throw new Exception(String.Format(ResourceParser.GetResourceString("PROPERTYNOTFOUND", "rsErr"), "CategoryName"));
                }

                IsUniqueCategoryName(PK_CategoryID, _categoryName, p_lineNumber);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Check for unique category name. Creates broken rules if failed.
        /// </summary>
        /// <param name="p_categoryID">id of the category being checked</param>
        /// <param name="p_categoryName">name to be checked</param>
        /// <param name="p_lineNumber">line number used for rule messages</param>
        private void IsUniqueCategoryName(string p_categoryID, string p_categoryName, int p_lineNumber)
        {
            List<string> _unique = new List<string>();
            // The order matters: the ID comes first and the name second, as the IsUniqueCategoryName
            // predicate receives them.
            _unique.Add(p_categoryID);
            _unique.Add(p_categoryName);

            // This cast assumes BusinessObject is a CategoryBL, which the CategoryBL constructor
            // sets up.
            bool result = (bool)(base.BusinessObject as CategoryBL).GetObjectData(_unique, Predicates.IsUniqueCategoryName);

            // The message includes the line number and is built the same way in both branches, so
            // ClearRule can remove exactly the text that AddBrokenRule added for this line.
            string brokenRule = string.Format("{0} : {1} {2} [{3}]",
                                              ResourceParser.GetResourceString("LBLCATEGORYNAME", "rsMsg"),
                                             p_categoryName,
                                             ResourceParser.GetResourceString("ALREADYEXISTS", "rsErr"),
                                             p_lineNumber);

            if (!result)
            {
                base.AddBrokenRule(brokenRule);
            }
            else
            {
                base.ClearRule(brokenRule);
            }
        }
    }
}
