// Stand-in for the Unity engine: Resources, and the prefab text reader behind Resources, asset bundles and Host.Build.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (cache.TryGetValue(path, out Object o) && o) return o;
			string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
			// The type argument is not checked against what the prefab file builds, and the cache
			// is keyed by path alone; Unity returns only an object of the requested type.
			if (File.Exists(f)) o = Prefab.Build(File.ReadAllText(f), true).FirstOrDefault();
			else
			{
				// A missing resource gives a named blank placeholder here, unlike Unity, which
				// returns null.
				Debug.LogWarning("Resources.Load: no file for " + path + ", blank placeholder");
				o = type == typeof(Object) || type == typeof(GameObject) ? new GameObject("", true) : (Object)Prefab.New(type);
				o.name = Path.GetFileName(path);
			}
			return cache[path] = o;
		}
		/// <summary>
		/// Nothing is unloaded and the cache keeps every loaded object; the operation comes back
		/// already done, while Unity unloads unused assets asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	static class Prefab
	{
		internal static bool building;
		static Dictionary<string, Type> types;
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		static Type FindType(string name)
		{
			if (types == null || !types.ContainsKey(name) && scanned != AppDomain.CurrentDomain.GetAssemblies().Length) Scan();
			if (!types.ContainsKey(name) && !loadedAll) { loadedAll = true; LoadAll(); Scan(); }
			return types.TryGetValue(name, out Type t) ? t : null;
		}
		static int scanned;
		static bool loadedAll;
		static void Scan()
		{
			types = new Dictionary<string, Type>();
			Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
			scanned = all.Length;
			foreach (Assembly a in all)
			{
				Type[] ts;
				try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
				foreach (Type t in ts)
					if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract) { types.TryAdd(t.Name, t); types.TryAdd(t.FullName, t); }
			}
		}
		// Game scripts may not be loaded yet: load the references of what is loaded, and the libraries beside the program.
		static void LoadAll()
		{
			var seen = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
			var todo = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			Func<string, bool> skip = n => !seen.Add(n) || n.StartsWith("System") || n.StartsWith("Microsoft");
			foreach (string f in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
				if (!skip(Path.GetFileNameWithoutExtension(f))) try { todo.Enqueue(Assembly.LoadFrom(f)); } catch (Exception) { }
			while (todo.Count > 0)
				foreach (AssemblyName n in todo.Dequeue().GetReferencedAssemblies())
					if (!skip(n.Name)) try { todo.Enqueue(Assembly.Load(n)); } catch (Exception) { }
		}

		// One object a line, two spaces of indent per level: Name [#Tag] [-] [Component[(field=value, ...)]]...
		internal static List<Object> Build(string text, bool asset)
		{
			var roots = new List<Object>();
			var path = new List<GameObject>();
			var values = new List<(object, string, string, GameObject)>();
			building = true;
			try
			{
				foreach (string raw in text.Replace("\t", "  ").Split('\n'))
				{
					string line = raw.TrimEnd('\r', ' '), t = line.TrimStart(' ');
					if (t.Length == 0 || t.StartsWith("//")) continue;
					int level = Math.Min((line.Length - t.Length) / 2, path.Count);
					List<string> toks = Split(t, ' ');
					Type first = toks.Count > 1 ? FindType(toks[1].Split('(')[0]) : null;
					if (level == 0 && first != null && !typeof(Component).IsAssignableFrom(first) && first != typeof(GameObject))
					{
						var o = (Object)New(first);
						o.name = Unq(toks[0]);
						roots.Add(o);
						foreach (var kv in Args(toks[1])) values.Add((o, kv.Key, kv.Value, null));
						continue;
					}
					var go = new GameObject(Unq(toks[0]), asset);
					path.RemoveRange(level, path.Count - level);
					if (level == 0) roots.Add(go);
					else { go.transform.p = path[level - 1].transform; go.transform.p.kids.Add(go.transform); }
					path.Add(go);
					foreach (string tok in toks.Skip(1))
					{
						if (tok == "-") go.active = false;
						else if (tok.StartsWith("#")) go.tag = Unq(tok.Substring(1));
						else
						{
							string tn = tok.Split('(')[0];
							Type ct = FindType(tn);
							if (ct == null || !typeof(Component).IsAssignableFrom(ct)) { Debug.LogError("Prefab: no component type " + tn); continue; }
							Component c = ct == typeof(Transform) ? go.transform : Engine.Attach(go, ct);
							foreach (var kv in Args(tok)) values.Add((c, kv.Key, kv.Value, path[0]));
						}
					}
				}
				foreach (var (target, key, val, root) in values)
					try { Put(target.GetType(), target, key.Replace("[", ".").Replace("]", "").Split('.'), 0, val, root, roots); }
					catch (Exception e) { Debug.LogError("Prefab: " + target.GetType().Name + "." + key + "=" + val + ": " + e.Message); }
			}
			finally { building = false; }
			return roots;
		}

		static IEnumerable<KeyValuePair<string, string>> Args(string tok)
		{
			int i = tok.IndexOf('(');
			if (i < 0) yield break;
			foreach (string a in Split(tok.Substring(i + 1, tok.LastIndexOf(')') - i - 1), ','))
			{
				int e = a.IndexOf('=');
				yield return new KeyValuePair<string, string>(a.Substring(0, e).Trim(), Unq(a.Substring(e + 1).Trim()));
			}
		}

		static List<string> Split(string s, char sep)
		{
			var r = new List<string>();
			int depth = 0, start = 0; bool q = false;
			for (int i = 0; i <= s.Length; i++)
			{
				if (i == s.Length || !q && depth == 0 && s[i] == sep)
				{
					string x = s.Substring(start, Math.Min(i, s.Length) - start).Trim();
					if (x.Length > 0) r.Add(x);
					start = i + 1;
				}
				else if (s[i] == '\\' && q) i++;
				else if (s[i] == '"') q = !q;
				else if (!q && s[i] == '(') depth++;
				else if (!q && s[i] == ')') depth--;
			}
			return r;
		}
		static string Unq(string s)
		{
			return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2).Replace("\\\"", "\"").Replace("\\n", "\n") : s;
		}

		// Sets a (possibly dotted: field.0.field) member path to a value converted by the member's type; returns the container.
		static object Put(Type t, object cur, string[] segs, int i, string val, GameObject root, List<Object> roots)
		{
			if (i == segs.Length) return Conv(val, t, root, roots);
			if (int.TryParse(segs[i], out int n))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				if (t.IsArray)
				{
					var a = (Array)cur ?? Array.CreateInstance(et, 0);
					if (a.Length <= n) { Array b = Array.CreateInstance(et, n + 1); Array.Copy(a, b, a.Length); a = b; }
					a.SetValue(Put(et, a.GetValue(n), segs, i + 1, val, root, roots), n);
					return a;
				}
				var l = (IList)(cur ?? New(t));
				while (l.Count <= n) l.Add(et.IsValueType ? New(et) : null);
				l[n] = Put(et, l[n], segs, i + 1, val, root, roots);
				return l;
			}
			cur = cur ?? New(t);
			for (Type b = t; b != null; b = b.BaseType)
			{
				FieldInfo f = b.GetField(segs[i], All);
				if (f != null) { f.SetValue(cur, Put(f.FieldType, f.GetValue(cur), segs, i + 1, val, root, roots)); return cur; }
				PropertyInfo p = b.GetProperty(segs[i], All);
				if (p != null && p.CanWrite) { p.SetValue(cur, Put(p.PropertyType, p.CanRead ? p.GetValue(cur) : null, segs, i + 1, val, root, roots)); return cur; }
			}
			throw new MissingFieldException(t.Name, segs[i]);
		}

		static object Conv(string v, Type t, GameObject root, List<Object> roots)
		{
			var ci = CultureInfo.InvariantCulture;
			if (t == typeof(string)) return v;
			if (t.IsEnum) return Enum.Parse(t, v, true);
			if (t.IsPrimitive) return Convert.ChangeType(v, t, ci);
			bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
			if (t.IsArray || list)
			{
				Type et = list ? t.GetGenericArguments()[0] : t.GetElementType();
				object[] xs = v.Split('|').Where(x => x.Length > 0).Select(x => Conv(x, et, root, roots)).ToArray();
				var a = (IList)(list ? New(t) : Array.CreateInstance(et, xs.Length));
				for (int i = 0; i < xs.Length; i++) if (list) a.Add(xs[i]); else a[i] = xs[i];
				return a;
			}
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				if (v.Length == 0) return null;
				GameObject r = root, g;
				string p = v;
				if (p.StartsWith("/")) { string[] s = p.Substring(1).Split(new[] { '/' }, 2); r = roots.OfType<GameObject>().FirstOrDefault(x => x.name == s[0]); p = s.Length > 1 ? s[1] : "."; }
				g = r == null ? null : p == "." ? r : r.transform.Find(p)?.gameObject;
				if (g == null) throw new ArgumentException("no object at " + v);
				object c = t == typeof(GameObject) ? g : g.GetComponent(t);
				if (c == null) throw new ArgumentException(v + " has no " + t.Name);
				return c;
			}
			if (typeof(Object).IsAssignableFrom(t))
			{
				var o = (Object)New(t);
				string[] s = v.Split(':');
				o.name = s[0];
				if (o is AnimationClip clip && s.Length > 1) clip.length = float.Parse(s[1], ci);
				return o;
			}
			float[] f = v.Split('|').Select(x => float.Parse(x, ci)).Concat(new float[4]).ToArray();
			if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
			if (t == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
			if (t == typeof(Vector4)) return new Vector4(f[0], f[1], f[2], f[3]);
			if (t == typeof(Quaternion)) return Quaternion.Euler(f[0], f[1], f[2]);
			if (t == typeof(Color)) return new Color(f[0], f[1], f[2], v.Count(c => c == '|') < 3 ? 1 : f[3]);
			return Convert.ChangeType(v, t, ci);
		}
	}
}
