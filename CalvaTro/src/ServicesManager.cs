using System;
using System.Collections.Generic;

namespace CalvaTro
{
    /// <summary>
    /// Service manager class
    /// </summary>
    public class ServicesManager
    {
        /// <summary>
        /// Hash where are the types registered
        /// </summary>
        private Dictionary<Type, Type> registerdTypes;

        /// <summary>
        /// Hash where are the contained services
        /// </summary>
        private Dictionary<Type, object> services;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServicesManager"/> class.
        /// </summary>
        public ServicesManager()
        {
            // Registration maps the requested type to the type that implements it; instances are
            // created on first request and cached.
            this.registerdTypes = new Dictionary<Type, Type>();
            this.services = new Dictionary<Type, object>();
        }

        /// <summary>
        /// Gets the service.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The service requested, null if it isn't registered</returns>
        public object GetService(Type type)
        {
            // Check if the service is already created
            if (this.services.ContainsKey(type))
            {
                // Each type has one instance, created once and reused afterwards.
                return this.services[type];
            }

            // Check if the type is registered
            if (this.registerdTypes.ContainsKey(type))
            {
                Type serviceType = this.registerdTypes[type];
                // The implementing type needs a public parameterless constructor, or
                // CreateInstance throws.
                object service = Activator.CreateInstance(serviceType);
                this.services.Add(type, service);
                return service;
            }

            // An unregistered type gives null, so a direct cast by the caller then fails when the
            // result is used.
            return null;
        }

        /// <summary>
        /// Registers the service.
        /// </summary>
        /// <param name="type">The type.</param>
        public void RegisterService(Type type)
        {
            this.RegisterService(type, type);
        }

        /// <summary>
        /// Registers the service.
        /// </summary>
        /// <param name="registeredType">Type the type.</param>
        /// <param name="objectType">Type the object.</param>
        public void RegisterService(Type registeredType, Type objectType)
        {
            // Dictionary.Add throws on a duplicate registration instead of replacing it.
            this.registerdTypes.Add(registeredType, objectType);
        }
    }
}
