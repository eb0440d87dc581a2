// Stand-in for the Java side of Amazon Whispersync (numbers, strings, lists, string sets, developer
// strings) that the AGSSyncable* wrappers call by method name: values kept in memory, metadata dropped.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace AndroidStandIns
{
	/// <summary>
	/// A synced number. It keeps the value as set (int, long, double or a number string) and
	/// converts when read, as Java would: to integers by truncation.
	/// </summary>
	public class WhispersyncNumber
	{
		private object m_value = 0L;
		private bool m_isSet;

		public void set(object value)
		{
			m_value = value;
			m_isSet = true;
		}

		public void set(object value, Dictionary<string, string> metadata)
		{
			set(value);
		}

		public bool isSet()
		{
			return m_isSet;
		}

		public double asDouble()
		{
			return Convert.ToDouble(m_value, CultureInfo.InvariantCulture);
		}

		public long asLong()
		{
			if (m_value is int || m_value is long)
			{
				return Convert.ToInt64(m_value);
			}
			return (long)asDouble();
		}

		public int asInt()
		{
			return (int)asLong();
		}

		public string asString()
		{
			return Convert.ToString(m_value, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// A synced string.
	/// </summary>
	public class WhispersyncString
	{
		private string m_value;
		private bool m_isSet;

		public void set(object value)
		{
			m_value = (string)value;
			m_isSet = true;
		}

		public void set(object value, Dictionary<string, string> metadata)
		{
			set(value);
		}

		public bool isSet()
		{
			return m_isSet;
		}

		public string getValue()
		{
			return m_value;
		}
	}

	/// <summary>
	/// A synced list keeping the latest getMaxSize() values, oldest first.
	/// </summary>
	public abstract class WhispersyncList
	{
		private List<object> m_elements = new List<object>();
		private int m_maxSize = 5;

		protected abstract object MakeElement(object value);

		public void setMaxSize(int size)
		{
			m_maxSize = size;
			Trim();
		}

		public int getMaxSize()
		{
			return m_maxSize;
		}

		public bool isSet()
		{
			return m_elements.Count > 0;
		}

		public void add(object value)
		{
			m_elements.Add(MakeElement(value));
			Trim();
		}

		public void add(object value, Dictionary<string, string> metadata)
		{
			add(value);
		}

		public object[] getValues()
		{
			return m_elements.ToArray();
		}

		private void Trim()
		{
			while (m_elements.Count > m_maxSize)
			{
				m_elements.RemoveAt(0);
			}
		}
	}

	public class WhispersyncNumberList : WhispersyncList
	{
		protected override object MakeElement(object value)
		{
			WhispersyncNumber element = new WhispersyncNumber();
			element.set(value);
			return element;
		}
	}

	public class WhispersyncStringList : WhispersyncList
	{
		protected override object MakeElement(object value)
		{
			WhispersyncString element = new WhispersyncString();
			element.set(value);
			return element;
		}
	}

	/// <summary>
	/// A synced set of strings; adding a value again keeps the one element.
	/// </summary>
	public class WhispersyncStringSet
	{
		private List<WhispersyncString> m_elements = new List<WhispersyncString>();

		public void add(object value)
		{
			if (getStringSet((string)value) == null)
			{
				WhispersyncString element = new WhispersyncString();
				element.set(value);
				m_elements.Add(element);
			}
		}

		public void add(object value, Dictionary<string, string> metadata)
		{
			add(value);
		}

		public bool contains(string value)
		{
			return getStringSet(value) != null;
		}

		public bool isSet()
		{
			return m_elements.Count > 0;
		}

		/// <summary>The element holding value, or null.</summary>
		public WhispersyncString getStringSet(string value)
		{
			return m_elements.Find(e => e.getValue() == value);
		}

		public JavaSet getValues()
		{
			return new JavaSet(m_elements.ToArray());
		}
	}

	/// <summary>
	/// A developer-resolved string: a local value and the cloud's. Setting it uploads it unless the
	/// two are in conflict (another device wrote the cloud value); markAsResolved uploads the local
	/// value, ending the conflict.
	/// </summary>
	public class WhispersyncDeveloperString
	{
		private string m_value;
		private string m_cloudValue;
		private bool m_isSet;

		public void setValue(string value)
		{
			bool conflict = inConflict();
			m_value = value;
			m_isSet = true;
			if (!conflict)
			{
				m_cloudValue = value;
			}
		}

		public string getValue()
		{
			return m_value;
		}

		public string getCloudValue()
		{
			return m_cloudValue;
		}

		public bool inConflict()
		{
			return m_isSet && m_cloudValue != m_value;
		}

		public void markAsResolved()
		{
			m_cloudValue = m_value;
		}

		public bool isSet()
		{
			return m_isSet;
		}
	}

	/// <summary>
	/// java.util.Set as returned by getValues: only iterator().
	/// </summary>
	public class JavaSet
	{
		private object[] m_items;

		public JavaSet(object[] items)
		{
			m_items = items;
		}

		public JavaIterator iterator()
		{
			return new JavaIterator(m_items);
		}
	}

	/// <summary>
	/// java.util.Iterator: hasNext() / next().
	/// </summary>
	public class JavaIterator
	{
		private object[] m_items;
		private int m_next;

		public JavaIterator(object[] items)
		{
			m_items = items;
		}

		public bool hasNext()
		{
			return m_next < m_items.Length;
		}

		public object next()
		{
			return m_items[m_next++];
		}
	}
}
