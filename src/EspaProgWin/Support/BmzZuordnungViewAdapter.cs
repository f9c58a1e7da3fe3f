/*
 * Supplies the text of one BmzZuordnung as four list columns, BMZ, Subnet, Node and Client, taken
 * in enum order and passed as the column set to StandardViewAdapter. The parameterless adapter
 * holds no element and acts as a template, and Clone makes one bound adapter per shown object.
 */
using System;
using ObjectList;
using EspaProgWin.DataClasses;

namespace EspaProgWin.Support
{
    public class BmzZuordnungViewAdapter : StandardViewAdapter<BmzZuordnung>
    {
        BmzZuordnung element;

        private enum Parameter
        {
            BMZ,
            Subnet,
            Node,
            Client
        };

        public BmzZuordnungViewAdapter()
            : this(null)
        {
        }

        public BmzZuordnungViewAdapter(BmzZuordnung _element) : base(Enum.GetValues(typeof(Parameter)))
        {
            element = _element;
        }

        /// <summary>
        /// A null element or a column index outside the enum gives an empty string, so a template
        /// adapter renders blank cells.
        /// </summary>
        public override string GetText(int _parameter)
        {
            if (element == null) return "";
            switch ((Parameter)_parameter)
            {
                case Parameter.BMZ:
                    return (element.Bmz.ToString());

                case Parameter.Subnet:
                    return (element.Subnet.ToString());

                case Parameter.Node:
                    return (element.Node.ToString());

                case Parameter.Client:
                    return (element.Client.ToString());
            }

            return "";
        }

        public override IViewAdapter<BmzZuordnung> Clone(BmzZuordnung _object)
        {
            return (new BmzZuordnungViewAdapter(_object));
        }

    }
}
