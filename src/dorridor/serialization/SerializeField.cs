using System;

namespace dorridor.serialization
{
    /*    
     * Summary:
     *     Used to indicate that this field or property
     *     will be serialized.
     */
    public class SerializeField : Attribute
    {
        /// <summary>
        /// Marker only. It carries no data and is the only thing the serializer checks to include a
        /// member.
        /// </summary>
        public SerializeField()
        {
        }
    }
}
