// A plain stand-in for the Unity engine's objects and components, with only the members that the
// scripts and the example call. Textures, skins and clips are named blank placeholders: no art.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name { get; set; }

		public static implicit operator bool(Object o) {
			return !ReferenceEquals(o, null);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		/// <summary>The AudioSource on this component's GameObject.</summary>
		public AudioSource audio {
			get { return gameObject.components.Find(c => c is AudioSource) as AudioSource; }
		}
	}

	public class MonoBehaviour : Component {
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		/// <summary>Calls the method, public or not, with the value on every component that has it.</summary>
		public void SendMessage(string methodName, object value) {
			foreach (Component component in components) {
				MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null) method.Invoke(component, new object[] { value });
			}
		}
	}

	public class Texture : Object {
	}

	public class GUISkin : Object {
	}

	public class AudioClip : Object {
	}

	/// <summary>Stands in for the sound device: a played clip's name is written to the console.</summary>
	public class AudioSource : Component {
		public void PlayOneShot(AudioClip clip, float volume) {
			Console.WriteLine("Sound: " + clip.name);
		}
	}

	public class GUIText : Component {
		public string text;
	}

	public static class Debug {
		public static void LogWarning(object message) {
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message) {
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Random {
		static readonly System.Random random = new System.Random();

		/// <summary>An int from min to max - 1.</summary>
		public static int Range(int min, int max) {
			return random.Next(min, max);
		}
	}
}
