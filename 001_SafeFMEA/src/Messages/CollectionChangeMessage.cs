using System.Collections.Generic;

namespace SafeFMEA.Messages
{
    /// <summary>
    /// Notifica cambios en una colección de estructuras de datos
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CollectionChangeMessage<T>
    {
        /// <summary>
        /// Clase que envía el mensaje
        /// </summary>
        public IList<T> Sender { get; set; } = default!;

        /// <summary>
        /// Elementos añadidos a la colección
        /// </summary>
        public List<T> Added { get; set; } = default!;

        /// <summary>
        /// Elementos eliminados de la colección
        /// </summary>
        public List<T> Removed { get; set; } = default!;

        /// <summary>
        /// Construimos una instancia
        /// </summary>
        public CollectionChangeMessage()
        { }
    }

    /// <summary>
    /// Notifica cambios en una colección de estructuras de datos
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class CollectionChangeMessage<TKey, TValue>
    {
        /// <summary>
        /// Clase que envía el mensaje
        /// </summary>
        public IDictionary<TKey, TValue> Sender { get; set; } = default!;

        /// <summary>
        /// Claves de los elementos añadidos a la colección
        /// </summary>
        public List<TKey> Added { get; set; } = default!;

        /// <summary>
        /// Claves de los elementos eliminados de la colección
        /// </summary>
        public List<TKey> Removed { get; set; } = default!;

        /// <summary>
        /// Marcador que indica la totalidad de un refresco
        /// </summary>
        public bool Reset { get; set; } = false;

        /// <summary>
        /// Construimos una instancia
        /// </summary>
        public CollectionChangeMessage()
        { }
    }
}
