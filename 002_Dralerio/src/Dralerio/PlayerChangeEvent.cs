/*
 * Declares a UnityEvent type whose listeners receive a Player object.
 */
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::Dralerio.Component.PlayerData;
using global::UnityEngine;
using global::UnityEngine.Events;
namespace Dralerio {
    /// <summary>
    /// Unity only serializes this generic event subclass as a field when it carries this attribute.
    /// </summary>
    [global::System.Serializable]
    public class PlayerChangeEvent : global::UnityEngine.Events.UnityEvent < global::Dralerio.Component.PlayerData.Player >
    {
}
}
