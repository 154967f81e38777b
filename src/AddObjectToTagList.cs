/*
 * Registers its own GameObject with PrefabSpawner's tag list as the component starts.
 */
using UnityEngine;



    public class AddObjectToTagList : MonoBehaviour {
        
        void Start() {
            PrefabSpawner.AddObjectToTaglist(gameObject);
        }

    }
