/*
 * Keeps a list of child items in sync with a requested count by spawning or removing instances of
 * one prefab. Instances come from a named SpawnPool when PoolName is set; otherwise the prefab is
 * loaded from resources and instantiated as a child. After SetCount changes the count, every item
 * is passed to onInit. With AutoReposition, the sibling UIGrid or UITable is then laid out and the
 * parent panel refreshed, and the container's own reposition events are forwarded through
 * onReposition.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

namespace Champion.UI
{
    public class ListItemHelper : MonoBehaviour
    {
        public delegate void InitializeCallback( GameObject go, int index );
        
        public delegate void RepositionCallback();

        [HideInInspector]
        private string PoolName;

        [SerializeField]
        private string PrefabPath;
        
        [SerializeField]
        private string PrefabName;

        [SerializeField]
        private bool AutoReposition;

        public InitializeCallback onInit;

        public event RepositionCallback onReposition;


        private UIWidgetContainer container;
        private UIPanel panel;
        private PathologicalGames.SpawnPool pool;

        private List<GameObject> items = new List<GameObject>();
        private GameObject prefab;
        private bool loaded = false;

        /// <summary>
        /// Chooses between the pool and the plain prefab in Spawn, Despawn and OnDestroy; it is
        /// true only after LoadPrefab has created a pool.
        /// </summary>
        private bool usePool { get { return pool != null; } }

        public int Count { get { return items != null ? items.Count : 0; } }

        void Awake()
        {
            // The panel is looked up here so SetCount can refresh it after an automatic
            // reposition.
            panel = NGUITools.FindInParents<UIPanel>( gameObject );

            InitContainer();
            LoadPrefab();
        }

        void InitContainer()
        {
            container = GetComponent<UIWidgetContainer>();

            UIGrid grid = container as UIGrid;
            if( grid != null )
            {
                // Removing before adding keeps one forwarding handler per container, whichever of
                // UIGrid or UITable it is.
                grid.onReposition -= OnReposition;
                grid.onReposition += OnReposition;
            }

            UITable table = container as UITable;
            if( table != null )
            {
                table.onReposition -= OnReposition;
                table.onReposition += OnReposition;
            }
        }

        void OnReposition()
        {
            if( onReposition != null )
            {
                onReposition();
            }
        }

        void LoadPrefab()
        {
            // When a pool name is set, the pool gets this object's layer and is placed under the
            // layer's pool parent before the prefab is registered with it.
            if (string.IsNullOrEmpty(PoolName) == false)
            {
                pool = PoolExtension.CreatePool(PoolName);
                GameObjectUtils.SetLayer(pool.gameObject, gameObject.layer, true);

                Transform parent = PoolExtension.FindPoolParent( gameObject.layer );
                pool.transform.SetParent(parent);

                PoolExtension.Load(PoolName, PrefabName, PrefabPath);
            }
            else
            {
                // Without a pool, the prefab is loaded from PrefabPath combined with PrefabName.
                string path = Path.Combine(PrefabPath, PrefabName);
                prefab = ResourceManager.Load<GameObject>(path, null);
            }

            // The flag is set even if loading found nothing, so Spawn does not try to load again.
            loaded = true;
        }


        void OnDestroy()
        {
            // Only pooled instances are handed back here. Plain instances were added as children
            // of this object, so Unity destroys them with it.
            if( usePool )
            {
                foreach( var instance in items )
                {
                    Despawn( instance );
                }

                items.Clear();
                PoolExtension.DestroyPool(PoolName);
            }
        }

        GameObject Spawn()
        {
            if (loaded == false)
                LoadPrefab();

            if (usePool)
            {
                return PoolExtension.Spawn(PoolName, PrefabName, gameObject);
            }
            else if( prefab != null )
            {
                return NGUITools.AddChild(gameObject, prefab);
            }

            // Returns null when there is neither a pool nor a prefab.
            return null;
        }

        void Despawn( GameObject instance )
        {
            if( usePool )
            {
                pool.Despawn( instance.transform, pool.group );
            }
            else
            {
                NGUITools.Destroy( instance );
            }
        }

        public void SetCount( int count )
        {
            int itemsCount = items.Count;
            if( itemsCount != count )
            {
                // Shrinking removes from the end. For example, going from 5 to 3 despawns items[3]
                // and items[4], then RemoveRange(3, 2) drops them from the list.
                if( itemsCount > count )
                {
                    for( int i = count; i < itemsCount; i++ )
                        Despawn(items[i] );

                    int length = itemsCount - count;
                    items.RemoveRange( count, length );
                }
                else if( itemsCount < count )
                {
                    // Growing appends new instances. Going from 3 to 5 spawns two; a null from
                    // Spawn is still stored and passed to onInit.
                    int length = count - itemsCount;

                    for( int i = 0; i < length; i++ )
                    {
                        var instance = Spawn();
                        items.Add( instance );
                    }
                }
            }

            // onInit runs for every item up to count, not only new ones, so reused items are set
            // up again for their current index.
            if( onInit != null )
            {
                for( int i = 0; i < count; i++ )
                    onInit( items[i], i );
            }

            if( AutoReposition )
            {
                Reposition();

                if( panel != null )
                    panel.Refresh();
            }
        }

        public void Reposition()
        {
            // A UIGrid takes priority; a UITable is laid out only when the container is not a
            // grid.
            UIGrid grid = container as UIGrid;
            if( grid != null )
            {
                grid.Reposition();
                return;
            }

            UITable table = container as UITable;
            if( table != null )
            {
                table.Reposition();
                return;
            }
        }

        public GameObject Get(int index)
        {
            // An out-of-range or negative index returns null instead of throwing.
            if( items != null && index >= 0 && index < items.Count )
            {
                return items[ index ];
            }

            return null;
        }
    }
}
