/*
 * Keeps spare copies of a prefab component on a stack so they can be reused instead of
 * instantiated again. Create makes a root GameObject to parent them and can preload copies; Spawn
 * pops one or makes a new one, and Despawn pushes it back, or destroys it when the stack already
 * holds maxCount. Components implementing ISpawn get OnInit when a copy is created, OnSpawn on
 * every Spawn and OnDespawn on every Despawn. A maxCount of 0 means no limit.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Util
{
	/// <summary>
	/// component 对象池。
	/// </summary>
	public class ComponentPool<T> where T : Component
	{
		/// <summary> 栈。 </summary>
		private Stack<T> _stack;

		/// <summary> 最大数量 </summary>
		private int _maxCount;

		/// <summary> 是否是ISpawn接口 </summary>
		private bool _isISpawnObject = false;

		/// <summary> 最大数量 </summary>
		public int maxCount
		{
			get
			{
				return _maxCount;
			}
			set
			{
				// Negative values become 0, meaning no limit; lowering the limit below the stock
				// destroys the surplus at once, so 8 stored and maxCount 5 destroys 3.
				_maxCount = (value > 0 ? value : 0);

				if (_maxCount > 0 && _maxCount < _stack.Count)
				{
					Decrease(_stack.Count - _maxCount);
				}
			}
		}

		/// <summary> 组件对象。 </summary>
		public T component { get; private set; }

		/// <summary> 父节点。 </summary>
		public Transform transform { get; private set; }

		/// <summary> 是否自动设置隐藏激活。 </summary>
		public bool autoActive = true;

		/// <summary> 是否回收后在对象池下面隐藏。 </summary>
		public bool recycleOnDespawn=true;

		/// <summary> 实例化。 </summary>
		private ComponentPool() { }

		/// <summary> 创建对象池。 </summary>
		public static ComponentPool<T> Create(T component, int capacity = 10,int preLoadCount=0,int maxCount=0, bool autoActive = true, bool recycleOnDespawn = true)
		{
			GameObject go = new GameObject("PoolRoot<" + component.name + ">");
			ComponentPool<T> pool = new ComponentPool<T>();
			pool.transform = go.transform;
			pool.component = component;
			pool._stack = new Stack<T>(capacity);
			pool._maxCount = maxCount;
			pool.autoActive = autoActive;
			pool.recycleOnDespawn = recycleOnDespawn;

			// Preloading is capped by a set maxCount: preLoadCount 20 with maxCount 8 creates 8.
			if (preLoadCount>0&& pool._maxCount>0)
			{
				preLoadCount = Mathf.Min(preLoadCount, pool._maxCount);
			}

			// Checked once for the type T; this flag decides every later OnInit, OnSpawn and
			// OnDespawn call.
			if (typeof(ISpawn).IsAssignableFrom(typeof(T)))
			{
				pool._isISpawnObject = true;
			}

			T cur_spawn = null;
			for (var i =0; i<preLoadCount; i++)
			{
				cur_spawn = GameObject.Instantiate(pool.component);

				//设置回收后隐藏
				if (pool.recycleOnDespawn)
				{
					// Passing false keeps the object's local transform values instead of
					// preserving its world position.
					cur_spawn.transform.SetParent(pool.transform, false);
				}
				if (pool.autoActive)
				{
					cur_spawn.gameObject.SetActive(false);
				}
				if (pool._isISpawnObject)
				{
					((cur_spawn as ISpawn)).OnInit();
				}

				pool._stack.Push(cur_spawn);
			}

			return pool;
		}

		/// <summary> 创建一个新的GameObject并返回com。 </summary>
		public T Spawn(bool enableEmptySpawn=true)
		{
			// Returns null when the stack is empty and enableEmptySpawn is false; a new instance
			// gets OnInit then OnSpawn, a pooled one only OnSpawn.
			T com = null;

			if (_stack.Count > 0)
			{
				com = _stack.Pop();
			}
			else if (enableEmptySpawn)
			{
				com = GameObject.Instantiate(component);

				if (recycleOnDespawn)
				{
					com.transform.SetParent(transform, false);
				}
				if (_isISpawnObject)
				{
					((com as ISpawn)).OnInit();
				}
			}
			// Spawned objects are not moved off the pool root, so they stay parented under it.
			if (autoActive && com != null)
			{
				com.gameObject.SetActive(true);
			}

			if (_isISpawnObject&& com!=null)
			{
				((com as ISpawn)).OnSpawn();
			}

			return com;
		}

		/// <summary> 回收。 </summary>
		public void Despawn(T go, bool checkUnique = true)
		{
			if (checkUnique)
			{
				// Linear scan, so each checked Despawn costs time in proportion to the stock;
				// unchecked, the same object could be pushed twice and handed to two callers.
				var corrent_stack = _stack.GetEnumerator();
				while (corrent_stack.MoveNext())
				{
					if (corrent_stack.Current == go)
					{
						Debug.LogError("Despawn : ComponentPool is already has this GameObject !!!");
						return;
					}
				}
			}

			// Runs before the capacity check, so objects about to be destroyed also get OnDespawn.
			if (_isISpawnObject)
			{
				((go as ISpawn)).OnDespawn();
			}

			// With maxCount 5 and 5 already stored, the returned object is destroyed instead of
			// kept.
			if (_maxCount <= 0 || _stack.Count < _maxCount)
			{
				if (autoActive)
				{
					go.gameObject.SetActive(false);
				}
				if (recycleOnDespawn)
				{
					go.transform.SetParent(transform, false);
				}

				_stack.Push(go);
			}
			else
			{
				GameObject.Destroy(go.gameObject);
			}
		}

		/// <summary> 提高池容量。 </summary>
		public void Increase(int count)
		{
			if (_maxCount > 0)
			{
				// Growth stops at maxCount: 3 stored, maxCount 5 and count 10 creates only 2; a
				// negative result creates none.
				count = Mathf.Min(count, _maxCount - _stack.Count);
			}

			for (int i = 0; i < count; ++i)
			{
				T go = GameObject.Instantiate(component);

				if (recycleOnDespawn)
				{
					go.transform.SetParent(transform, false);
				}
				if (autoActive)
				{
					go.gameObject.SetActive(false);
				}
				if (_isISpawnObject)
				{
					((go as ISpawn)).OnInit();
				}

				_stack.Push(go);
			}
		}

		/// <summary> 降低池容量。 </summary>
		public void Decrease(int count)
		{
			// Destroys from the top of the stack and stops early once it is empty.
			for (int i = 0; i < count; ++i)
			{
				if (_stack.Count > 0)
				{
					GameObject.Destroy(_stack.Pop().gameObject);
				}
				else
				{
					break;
				}
			}
		}

		/// <summary> 设置池容量。 </summary>
		public void SetCount(int count)
		{
			// Targets the number stored, not the number handed out; growth through Increase is
			// still capped by maxCount.
			if (count > _stack.Count)
			{
				Increase(count - _stack.Count);
			}
			else if (count < _stack.Count)
			{
				Decrease(_stack.Count - count);
			}
		}

		/// <summary> 获取池容量。 </summary>
		public int GetCount()
		{
			return _stack.Count;
		}

		/// <summary> 清空。 </summary>
		public void Clear()
		{
			while (_stack.Count > 0)
			{
				GameObject.Destroy(_stack.Pop().gameObject);
			}
		}

		/// <summary> 精简，清理池没用的内存。 </summary>
		public void TrimExcess()
		{
			// Only shrinks the stack's internal array; the pooled objects are not touched.
			_stack.TrimExcess();
		}

		/// <summary> 销毁。 </summary>
		public void Destroy()
		{
			Clear();
			TrimExcess();
			// Destroying the root also destroys any spawned instances still parented under it, and
			// with transform null the pool can no longer be used.
			GameObject.Destroy(transform.gameObject);
			transform = null;
		}
	}
}
