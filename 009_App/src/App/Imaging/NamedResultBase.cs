/*
 * Gives every result item a kind and a normalized title, both fixed at construction.
 */
using System;
using System.Diagnostics.Contracts;

namespace App.Imaging
{
    public class NamedResultBase : INamedItem
    {
        private ItemKind type;

        private string title;

        /// <summary>
        /// Protected, so only derived results such as groups, collections and messages build one;
        /// the title passes through DefaultAction.Normalize before it is stored.
        /// </summary>
        protected NamedResultBase(ItemKind input, string titleProcessor)
        {
            this.Type = input;

            this.Title = DefaultAction.Normalize(titleProcessor);
        }

        public ItemKind Type
        {
            get
            {
                return this.type;
            }
            private set
            {
                this.type = value;
            }
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            private set
            {
                this.title = value;
            }
        }
    }
}
