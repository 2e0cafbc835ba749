/*
 * Identifies a customer by id and display name.
 */
using Dralerio.Component.Material;

namespace Dralerio.Component.GameData
{
    public class Customer
    {
        public string Id;
        public string Name;
    }
}
