/*
 * Keeps a pool of clones of one MonoBehaviour prefab, handed out by GetInstance and taken back by
 * Finished or FinishAll. Every clone stays in m_instances for good, while m_available holds the
 * ones not currently handed out, and each container's m_used flag marks which side it is on.
 * Taking a clone back resets its active state to the pool's m_active value, and the pool grows by
 * one clone whenever a request finds nothing available.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/*
    @description: This is used to create an array of whichever objects are added to it, they are available to use by anyone/object with a reference to it
*/

[System.Serializable]
public class InstanceManager<T> where T : MonoBehaviour  {
    [System.Serializable]
    public class InstanceContainer {
        public T m_object;
        public bool m_used;

        /// <summary>
        /// Stores a clone of obj rather than obj itself, sets the clone's active state and optional
        /// parent, and starts the container as unused.
        /// </summary>
        public InstanceContainer(T obj, bool active, Transform parent) {
            m_object = Object.Instantiate(obj) as T;
            m_used = false;
            if (m_object is MonoBehaviour) {
                MonoBehaviour behaviour = m_object;
                behaviour.gameObject.SetActive(active);
                if (parent != null) {
                    behaviour.transform.parent = parent;
                }
            }
        }
    }

    public T m_object;
    public int m_quantity;
    public bool m_active;

    private List<InstanceContainer> m_instances;
    private List<InstanceContainer> m_available;

    private Transform m_parentTo;	

    public InstanceManager(T obj, int quantity, bool active) {
        m_quantity = quantity;
        m_active = active;
        m_object = obj;
        Initialise(null);
    }

    public InstanceManager(T obj, int quantity, bool active, Transform parentTo) {
        m_quantity = quantity;
        m_active = active;
        m_object = obj;
        Initialise(parentTo);
    }

    /// <summary>
    /// Both lists get the same m_quantity containers. m_parentTo is kept so that clones made later
    /// on demand get the same parent.
    /// </summary>
    private void Initialise(Transform parent) {
        m_instances = new List<InstanceContainer>(m_quantity);
        m_available = new List<InstanceContainer>(m_quantity);

        for (int i = 0; i < m_quantity; i++) {
            InstanceContainer c = new InstanceContainer(m_object, m_active, parent);
            m_instances.Add(c);
            m_available.Add(c);
        }

        m_parentTo = parent;
    }

    public T GetInstance() {
        int size = m_available.Count;
        InstanceContainer g;

        if (size == 0) {
            // if nothing is available then spawn more and return that
            g = new InstanceContainer(m_object, m_active, m_parentTo);
            m_instances.Add(g);
        } else {
            // Picks a random available clone, not the oldest. For example, with three available,
            // any of indices 0 to 2 may be chosen.
            g = m_available[Random.Range(0, m_available.Count)];
            m_available.Remove(g);
        }
        g.m_used = true;

        return g.m_object;
    }

    public void FinishAll() {
        for (int i = 0; i < m_instances.Count; i++) {
            if (m_instances[i].m_used) {
                m_instances[i].m_used = false;
                m_available.Add(m_instances[i]);
            }
            if (m_instances[i].m_object is MonoBehaviour) {
                MonoBehaviour current = m_instances[i].m_object;
                current.gameObject.SetActive(m_active);
            }
        }
    }

    public void Finished(T g) {
        for (int i = 0; i < m_instances.Count; i++) {
            if (g == m_instances[i].m_object) {
                // The m_used check stops a clone that is returned twice from being added to
                // m_available twice.
                if (m_instances[i].m_used == true) {
					m_available.Add(m_instances[i]);
				}
				m_instances[i].m_used = false;
				if (m_instances[i].m_object is MonoBehaviour) {
					MonoBehaviour current = m_instances[i].m_object;
					current.gameObject.SetActive(m_active);
				}
            }
        }
    }

    public bool Contains(T obj) {
        // Matches against the pooled clones, not against the prefab given to the constructor.
        return m_instances.Where(g => g.m_object == obj).FirstOrDefault() != null;
    }
}
