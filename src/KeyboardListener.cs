/*
 * Each frame, polls every configured key mapping through Unity's legacy Input API and invokes its
 * event when the key matches the chosen activation: held, pressed this frame, or released this
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class KeyboardListener : MonoBehaviour
{
    public enum KeyActivation
    {
        Key,
        KeyDown,
        KeyUp
    }
    
    [System.Serializable]
    public class KeyMapping
    {
        public KeyCode key;
        /// <summary>
        /// Defaults to KeyDown, so a new mapping fires once per press rather than every frame while
        /// held.
        /// </summary>
        public KeyActivation KeyActivation = KeyActivation.KeyDown;
        public UnityEvent Event;
    }

    public List<KeyMapping> KeyMappings = new List<KeyMapping>();
    
    private void Update()
    {
        foreach (var mapping in KeyMappings)
        {
            bool active = false;

            switch (mapping.KeyActivation)
            {
                case KeyActivation.Key:
                    active = Input.GetKey(mapping.key);
                    break;
                case KeyActivation.KeyDown:
                    active = Input.GetKeyDown(mapping.key);
                    break;
                case KeyActivation.KeyUp:
                    active = Input.GetKeyUp(mapping.key);
                    break;
            }

            if (active)
            {
                mapping.Event.Invoke();
            }
        } 
    }
}
