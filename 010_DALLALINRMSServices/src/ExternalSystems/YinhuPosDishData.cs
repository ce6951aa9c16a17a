/*
 * Carries a skipUpdate flag and a list of products, each with a barcode, a name and a category
 * whose parent holds only a name, so exactly two category levels can be represented.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.Services.ExternalSystems
{
    public class YinhuPosDishData
    {
        public bool skipUpdate { get; set; }
        public List<Product> products { get; set; }

        public class Product
        {
            public string barcode { get; set; }
            public Category category { get; set; }
            public string name { get; set; }
        }

        public class Category
        {
            public string name { get; set; }
            public Parent parent { get; set; }
        }

        public class Parent
        {
            public string name { get; set; }
        }
    }
}
