/*
 * Exercises the category business object in-process against a test database reset to three seeded
 * rows before every test, since xUnit builds a new instance of the class per test. Each test gets
 * a CategoryBL from the factory, loads it with GetAll, then filters or edits its Categories list
 * and calls Persist. It checks the return value, the BrokenRules messages and the rows left in the
 * table. Persist is expected to return the number of rows it changed, or -1 with nothing written
 * when a rule breaks.
 */
using System.Linq;
using SOLNOTO.BOL.BusinessFactory;
using SOLNOTO.BOL.BusinessLogic;
using SOLNOTO.DOMAIN;
using SOLNOTO.INTERFACES.BusinessLogic;
using Xunit;

namespace SOLNOTO.Tests
{
    /// <summary>
    /// Loading, filtering and saving categories in-process, the factory, and the rules that Persist
    /// rests on; each test on a fresh table.
    /// </summary>
    public class CategoryJobsTests
    {
        /// <summary>
        /// Each string is CategoryID, CategoryName and Description joined by single spaces, the
        /// shape TestDatabase.Rows gives, so the loaded list and the table can both be compared
        /// against it.
        /// </summary>
        private static readonly string[] _seed = { "1 Beverages Soft drinks", "2 Condiments Sauces", "3 Confections Desserts" };

        public CategoryJobsTests()
        {
            TestDatabase.Reset(TestDatabase.TestConnection);
        }

        /// <summary>
        /// Internal and returning object so the remote tests can reuse it; with no RemoteCall set
        /// the factory is expected to build a local CategoryBL, as Factory_MakesCategoryBLInProcess
        /// checks.
        /// </summary>
        internal static object MakeCategoryBL()
        {
            BusinessFactory factory = new BusinessFactory();
            factory.BoInterface = typeof(ICategoryBL);
            factory.ObjectName = "CategoryBL";
            return factory.GetInterfaceObject();
        }

        private static ICategoryBL LoadedCategoryBL()
        {
            ICategoryBL categoryBL = (ICategoryBL)MakeCategoryBL();
            categoryBL.GetAll();
            return categoryBL;
        }

        [Fact]
        public void GetAll_LoadsEveryRowInKeyOrder()
        {
            ICategoryBL categoryBL = LoadedCategoryBL();

            Assert.Equal(_seed, categoryBL.Categories.Select(c => c.CategoryID + " " + c.CategoryName + " " + c.Description));
        }

        [Fact]
        public void FilterByCategoryName_GivesIndexOfFirstPrefixMatch()
        {
            ICategoryBL categoryBL = LoadedCategoryBL();

            Assert.Equal(1, categoryBL.FilterByCategoryName("Con"));
            // An empty prefix matches every name, so the first row, index 0, is returned; -1 means
            // no match.
            Assert.Equal(0, categoryBL.FilterByCategoryName(""));
            Assert.Equal(-1, categoryBL.FilterByCategoryName("Meat"));
        }

        [Fact]
        public void FilterByDescription_GivesIndexOfFirstPrefixMatch()
        {
            ICategoryBL categoryBL = LoadedCategoryBL();

            Assert.Equal(2, categoryBL.FilterByDescription("Dess"));
            // Only descriptions are searched, so a prefix found only among the names gives -1.
            Assert.Equal(-1, categoryBL.FilterByDescription("Beverages"));
        }

        [Fact]
        public void Persist_WritesANewCategory()
        {
            ICategoryBL categoryBL = LoadedCategoryBL();
            Category category = Category.New();
            category.CategoryName = "Produce";
            category.Description = "Fruit";
            categoryBL.Categories.Add(category);

            Assert.Equal(1, categoryBL.Persist());
            // The seeded keys end at 3, so the saved row is given 4, and that key is set on the
            // object itself.
            Assert.Equal(4, category.CategoryID);
            Assert.Equal(_seed.Concat(new[] { "4 Produce Fruit" }), TestDatabase.Rows(TestDatabase.TestConnection));
        }

        [Fact]
        public void Factory_MakesCategoryBLInProcess()
        {
            Assert.IsType<CategoryBL>(MakeCategoryBL());
        }

        [Fact]
        public void Persist_RemovedAndEditedCategories_AreDeletedAndUpdatedInOneSave()
        {
            ICategoryBL categoryBL = LoadedCategoryBL();
            categoryBL.Categories[0].MarkForDelete();
            categoryBL.Categories.Remove(categoryBL.Categories[2]);
            // Keeping its own name is not a clash with itself.
            categoryBL.Categories[1].Description = "Spices";

            // Three changes are counted: the row marked for delete, the row removed from the list,
            // which is deleted too, and the edited description.
            Assert.Equal(3, categoryBL.Persist());
            Assert.Equal(new[] { "2 Condiments Spices" }, TestDatabase.Rows(TestDatabase.TestConnection));
        }

        [Fact]
        public void Persist_EmptyRequiredField_BreaksARuleAndWritesNothing()
        {
            ICategoryBL categoryBL = LoadedCategoryBL();
            Category category = Category.New();
            category.CategoryName = "Produce";
            categoryBL.Categories.Add(category);
            Category unnamed = Category.New();
            unnamed.CategoryName = null;
            unnamed.Description = "Fruit";
            categoryBL.Categories.Add(unnamed);
            // An entry may carry, after a comma, the label that its message uses.
            ((CategoryBL)categoryBL).BusinessRuleObject.RequiredFields[1] = "Description, Category description";

            // Item numbers in brackets are 1-based: the added category sits at index 3 and the
            // unnamed one at index 4, giving [4] and [5]; one broken rule is enough for nothing to
            // be written.
            Assert.Equal(-1, categoryBL.Persist());
            Assert.Equal(new[] { "Category description is required [4]", "CategoryName is required [5]" }, categoryBL.BrokenRules.Cast<string>());
            Assert.Equal(_seed, TestDatabase.Rows(TestDatabase.TestConnection));
        }

        [Fact]
        public void Persist_NameThatAnotherRowHas_BreaksARuleAndWritesNothing()
        {
            ICategoryBL categoryBL = LoadedCategoryBL();
            categoryBL.Categories[1].CategoryName = "Beverages";
            categoryBL.Categories.Remove(categoryBL.Categories[2]);

            Assert.Equal(-1, categoryBL.Persist());
            // The clash is with Categories[0], and the renamed row at index 1 is reported as [2].
            Assert.Equal(new[] { "Category name : Beverages already exists [2]" }, categoryBL.BrokenRules.Cast<string>());
            Assert.Equal(_seed, TestDatabase.Rows(TestDatabase.TestConnection));

            // Once the name is mended, the pending edit and removal save.
            categoryBL.Categories[1].CategoryName = "Spices";
            // The failed save left the removal pending, so this save counts the update and the
            // delete: 2.
            Assert.Equal(2, categoryBL.Persist());
            Assert.Equal(new[] { "1 Beverages Soft drinks", "2 Spices Sauces" }, TestDatabase.Rows(TestDatabase.TestConnection));
        }
    }
}
