using System;
using Activa.CoolStorage;
using SOLNOTO.BOL.BusinessFactory;
using SOLNOTO.DOMAIN;
using SOLNOTO.INTERFACES.BusinessLogic;

namespace CategoryExample
{
    /// <summary>
    /// Lists the categories; given a name and a description, adds that category and saves it.
    /// </summary>
    public class Program
    {
        public static void Main(string[] p_args)
        {
            BusinessFactory factory = new BusinessFactory();
            factory.BoInterface = typeof(ICategoryBL);
            factory.ObjectName = "CategoryBL";
            factory.TcpServer = "tcp://localhost";
            ICategoryBL categoryBL = (ICategoryBL)factory.GetInterfaceObject();

            categoryBL.GetAll();
            CSList<Category> categories = categoryBL.Categories;
            foreach (Category category in categories)
                Console.WriteLine("{0}\t{1}\t{2}", category.CategoryID, category.CategoryName, category.Description);

            if (p_args.Length < 2)
                return;

            Category newCategory = Category.New();
            newCategory.CategoryName = p_args[0];
            newCategory.Description = p_args[1];
            categories.Add(newCategory);
            // Through a proxy the list comes by value, so it is handed back before the save.
            categoryBL.Categories = categories;

            int affectedRows = categoryBL.Persist();
            if (affectedRows < 0)
            {
                foreach (string brokenRule in categoryBL.BrokenRules)
                    Console.WriteLine(brokenRule);
            }
            else
                Console.WriteLine("{0} row(s) saved", affectedRows);
        }
    }
}
