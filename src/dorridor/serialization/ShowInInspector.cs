using System;

namespace dorridor.serialization
{
    /*    
     * Summary:
     *     Used to indicate that this 'static field or property' or 'non static property'
     *     will be editable in inspector.
     */
    public class ShowInInspector : Attribute
    {
        /// <summary>
        /// Marks an editable entry with no custom name, no tooltip and editing allowed.
        /// </summary>
        public ShowInInspector()
            : this(false)
        {
        }

        /// <summary>
        /// Both FieldName and ToolTip stay null here. The string overload defaults ToolTip to an
        /// empty string instead.
        /// </summary>
        public ShowInInspector(bool readOnly)
            : this(null, null, readOnly)
        {
        }

        public ShowInInspector(string fieldName, string toolTip = "", bool readOnly = false)
            : this(fieldName, toolTip, readOnly, false)
        {
        }

        public ShowInInspector(string fieldName, string toolTip, bool readOnly, bool staticArraySize)
        {
            this.FieldName = fieldName;
            this.ToolTip = toolTip;
            this.ReadOnly = readOnly;
            this.StaticArraySize = staticArraySize;
        }

        /*
            * Summary:
            *     Gets or sets FieldName.
            */
        public string FieldName { get; set; }

        /*
         * Summary:
         *     Gets or sets Tooltip.
         */
        public string ToolTip { get; protected set; }

        /*
         * Summary:
         *     Gets or sets ReadOnly.
         */
        public bool ReadOnly { get; set; }
        
        /*
         * Summary:
         *     Not editable count of array.
         */
        public bool StaticArraySize { get; set; }
    }
}
