// Stand-in for Android.Content (Context, Intent, ClipData), Android.Content.PM, Android.Content.Res,
// Android.Net.Uri and Android.Util: resources are looked up by name in the app's Resource classes
// and read from its Resources/ XML files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content.Res;
using Android.OS;

namespace Android.Content.PM
{
	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

	[Flags]
	public enum ConfigChanges { Orientation = 0x80, KeyboardHidden = 0x20, ScreenSize = 0x400 }
}

namespace Android.Net
{
	public class Uri
	{
		private readonly string _text;

		private Uri(string text) { _text = text; }

		public static Uri Parse(string uriString) => new Uri(uriString);

		public override string ToString() => _text;
	}
}

namespace Android.Content
{
	public abstract class Context
	{
		public Resources Resources => Resources.System;

		public Looper MainLooper => Looper.MainLooper;

		public virtual void StartActivity(Intent intent)
		{
			Android.App.Device.Start(null, intent);
		}
	}

	public class Intent
	{
		public const string ActionView = "android.intent.action.VIEW";

		public Intent(Context packageContext, Type type)
		{
			// The context is ignored here and only the activity type is kept, whereas Android
			// builds the component name from the context's package and the class.
			ComponentType = type;
		}

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public string Action { get; }

		public Android.Net.Uri Data { get; }

		/// <summary>The activity class this intent starts (stand-in for its component name).</summary>
		public Type ComponentType { get; }
	}

	public class ClipData
	{
		private readonly List<Item> _items = new List<Item>();

		public string Label { get; private set; }

		public static ClipData NewPlainText(string label, string text)
		{
			var data = new ClipData { Label = label };
			data._items.Add(new Item(text));
			return data;
		}

		public int ItemCount => _items.Count;

		public Item GetItemAt(int index) => _items[index];

		public class Item
		{
			public Item(string text) { Text = text; }

			public string Text { get; }
		}
	}
}

namespace Android.Util
{
	public interface IAttributeSet
	{
		string GetAttributeValue(string namespaceUri, string name);
	}

	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

	public class DisplayMetrics
	{
		/// <summary>
		/// These are fixed defaults of density 1 and a 360 by 640 pixel screen, unlike Android,
		/// where they come from the device's display.
		/// </summary>
		public float Density { get; set; } = 1f;
		public float ScaledDensity { get; set; } = 1f;
		public int WidthPixels { get; set; } = 360;
		public int HeightPixels { get; set; } = 640;
	}

	/// <summary>The attributes of one XML element, by local name (android:text and app:text alike).</summary>
	internal class XmlAttributeSet : IAttributeSet
	{
		private readonly Dictionary<string, string> _values;

		public XmlAttributeSet(XElement element)
		{
			_values = element.Attributes().Where(a => !a.IsNamespaceDeclaration)
				.GroupBy(a => a.Name.LocalName).ToDictionary(g => g.Key, g => g.First().Value);
		}

		/// <summary>
		/// namespaceUri is ignored here, whereas Android looks the attribute up in that namespace
		/// only.
		/// </summary>
		public string GetAttributeValue(string namespaceUri, string name) => Get(name);

		public string Get(string name) => _values.TryGetValue(name, out var v) ? v : null;
	}
}

namespace Android.Content.Res
{
	public class Resources
	{
		internal static readonly Resources System = new Resources();

		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

		/// <summary>Pixels of a &lt;dimen&gt; from Resources/values.</summary>
		public float GetDimension(int id) => ResourceTable.Dimension("@dimen/" + ResourceTable.Name("Dimension", id));

		/// <summary>
		/// An id with no dimen gives 0 here, where Android throws Resources.NotFoundException.
		/// Math.Round also rounds halves to even (2.5 gives 2), where Android gives 3 and keeps any
		/// nonzero size at least one pixel.
		/// </summary>
		public int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));

		/// <summary>
		/// An id or name with no string gives null here, where Android throws
		/// Resources.NotFoundException.
		/// </summary>
		public string GetString(int id) => ResourceTable.Value("string", ResourceTable.Name("String", id));
	}

	/// <summary>
	/// Names of resource ids, found by reflection over every loaded class named Resource (with nested
	/// Layout, Id, Drawable, Dimension, Color, ... classes of int constants), and the XML files of the
	/// assemblies holding them.
	/// </summary>
	internal static class ResourceTable
	{
		private static readonly object Lock = new object();
		private static readonly HashSet<Assembly> Scanned = new HashSet<Assembly>();
		private static readonly Dictionary<(string, int), string> Names = new Dictionary<(string, int), string>();
		private static readonly Dictionary<(string, string), int> Ids = new Dictionary<(string, string), int>();
		private static readonly Dictionary<string, Assembly> LayoutOwners = new Dictionary<string, Assembly>();
		private static readonly List<Assembly> ResourceAssemblies = new List<Assembly>();
		private static Dictionary<string, string> _values;

		public static string Name(string kind, int id)
		{
			lock (Lock)
			{
				if (!Names.TryGetValue((kind, id), out var name))
				{
					Scan();
					Names.TryGetValue((kind, id), out name);
				}
				return name;
			}
		}

		public static int Id(string kind, string name)
		{
			lock (Lock)
			{
				if (!Ids.TryGetValue((kind, name), out var id))
				{
					Scan();
					Ids.TryGetValue((kind, name), out id);
				}
				return id;
			}
		}

		private static void Scan()
		{
			var pending = new Stack<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			while (pending.Count > 0)
			{
				var assembly = pending.Pop();
				var name = assembly.GetName().Name;
				if (!Scanned.Add(assembly) || assembly.IsDynamic || name.StartsWith("System") || name.StartsWith("Microsoft") || name == "netstandard" || name == "mscorlib")
					continue;
				foreach (var reference in assembly.GetReferencedAssemblies())
				{
					try { pending.Push(Assembly.Load(reference)); }
					catch (Exception) { }
				}
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var type in types.Where(t => t.Name == "Resource" && !t.IsNested))
				{
					ResourceAssemblies.Add(assembly);
					_values = null;
					foreach (var kind in type.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
					{
						foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
						{
							var id = (int)field.GetValue(null);
							Names[(kind.Name, id)] = field.Name;
							Ids.TryAdd((kind.Name, field.Name), id);
							if (kind.Name == "Layout")
								LayoutOwners.TryAdd(field.Name, assembly);
						}
					}
				}
			}
		}

		public static XDocument Layout(int id)
		{
			var name = Name("Layout", id) ?? throw new Android.Views.InflateException("No layout with id 0x" + id.ToString("x8"));
			return Layout(name);
		}

		public static XDocument Layout(string name)
		{
			Assembly owner;
			lock (Lock)
			{
				if (!LayoutOwners.TryGetValue(name, out owner))
					throw new Android.Views.InflateException("No layout named " + name);
			}
			var text = Read(owner, "layout", name + ".xml") ?? throw new Android.Views.InflateException("No file for layout " + name);
			return XDocument.Parse(text);
		}

		/// <summary>Reads Resources/folder/file of an assembly: embedded, else the file under Resources/AssemblyName/.</summary>
		private static string Read(Assembly assembly, string folder, string file)
		{
			using (var stream = assembly.GetManifestResourceStream("Resources/" + folder + "/" + file))
			{
				if (stream != null)
					using (var reader = new StreamReader(stream))
						return reader.ReadToEnd();
			}
			var path = Path.Combine(AppContext.BaseDirectory, "Resources", assembly.GetName().Name, folder, file);
			return File.Exists(path) ? File.ReadAllText(path) : null;
		}

		private static IEnumerable<string> ValueFiles(Assembly assembly)
		{
			foreach (var name in assembly.GetManifestResourceNames().Where(n => n.StartsWith("Resources/values/")))
				yield return Read(assembly, "values", name.Substring("Resources/values/".Length));
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources", assembly.GetName().Name, "values");
			if (Directory.Exists(dir))
				foreach (var file in Directory.GetFiles(dir, "*.xml"))
					yield return File.ReadAllText(file);
		}

		/// <summary>The text of a &lt;dimen&gt;, &lt;color&gt; or &lt;string&gt; from Resources/values, or null.</summary>
		public static string Value(string kind, string name)
		{
			lock (Lock)
			{
				if (_values == null)
				{
					Scan();
					_values = new Dictionary<string, string>();
					foreach (var assembly in ResourceAssemblies)
						foreach (var text in ValueFiles(assembly))
							foreach (var element in XDocument.Parse(text).Root.Elements())
								_values[element.Name.LocalName + "/" + (string)element.Attribute("name")] = element.Value.Trim();
				}
				return name != null && _values.TryGetValue(kind + "/" + name, out var value) ? value : null;
			}
		}

		/// <summary>Pixels of "12dp", "3px", "14sp" or "@dimen/x" (density 1).</summary>
		public static float Dimension(string text)
		{
			if (string.IsNullOrEmpty(text))
				return 0;
			if (text.StartsWith("@dimen/"))
				return Dimension(Value("dimen", text.Substring(7)));
			var number = new string(text.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
			// Every unit, px and sp included, is multiplied by Density here; Android leaves px as
			// is and scales sp by ScaledDensity.
			return float.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value * Resources.System.DisplayMetrics.Density : 0;
		}

		/// <summary>ARGB of "#RGB", "#RRGGBB", "#AARRGGBB" or "@color/x"; null when it is none of these.</summary>
		public static int? Color(string text)
		{
			if (string.IsNullOrEmpty(text))
				return null;
			if (text.StartsWith("@color/"))
				return Color(Value("color", text.Substring(7)));
			if (text == "@android:color/white")
				return unchecked((int)0xFFFFFFFF);
			if (text == "@android:color/black")
				return unchecked((int)0xFF000000);
			if (text == "@android:color/transparent")
				return 0;
			if (!text.StartsWith("#"))
				return null;
			var hex = text.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
				hex = string.Concat(hex.Select(c => new string(c, 2)));
			if (hex.Length == 6)
				hex = "FF" + hex;
			return uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var argb) ? unchecked((int)argb) : (int?)null;
		}

		/// <summary>A string attribute: "@string/x" is looked up, other text is unescaped.</summary>
		public static string Text(string text)
		{
			if (text == null)
				return null;
			if (text.StartsWith("@string/"))
				return Value("string", text.Substring(8)) ?? string.Empty;
			return text.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");
		}
	}
}

namespace Android
{
	/// <summary>The framework's own resources that the app names.</summary>
	public static class Resource
	{
		public static class Layout
		{
			public const int SimpleSpinnerDropDownItem = 0x01090009;
		}
	}
}
