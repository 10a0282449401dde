// Stand-in for Unity's SceneManager and WWW/WWWForm. Scenes are not written: loading one makes, on a
// later frame, a root object named after it and tagged "SCENE", which SceneManager.sceneBuilder (the
// start or a test) may fill; unloading destroys it. WWW does real HTTP GET and form POST asynchronously.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		/// <summary>Called with the scene's root object once a scene has loaded, to put its objects under it.</summary>
		public static Action<string, GameObject> sceneBuilder;
		/// <summary>The names of the scenes loaded, in order.</summary>
		public static readonly List<string> loaded = new List<string>();
		static readonly List<Action> pending = new List<Action>();

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			AsyncOperation op = new AsyncOperation();
			pending.Add(() => {
				if (mode == LoadSceneMode.Single)
					foreach (GameObject old in GameObject.FindGameObjectsWithTag("SCENE")) Object.DestroyImmediate(old);
				GameObject root = new GameObject(sceneName);
				root.tag = "SCENE";
				loaded.Add(sceneName);
				if (sceneBuilder != null) sceneBuilder(sceneName, root);
				op.isDone = true;
			});
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			pending.Add(() => {
				foreach (GameObject go in Engine.allObjects().Where(g => g.transform.parent == null && g.name == sceneName && g.tag == "SCENE").ToList())
					Object.DestroyImmediate(go);
				op.isDone = true;
			});
			return op;
		}

		internal static void update()
		{
			Action[] now = pending.ToArray();
			pending.Clear();
			foreach (Action a in now) a();
		}
		internal static void reset() { pending.Clear(); loaded.Clear(); sceneBuilder = null; }
	}
}

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	/// <summary>A real HTTP request: GET, or a form POST (application/x-www-form-urlencoded) when a form is given.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task task;
		public string url { get; private set; }
		public string error { get; private set; }
		public string text { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }

		public WWW(string url) : this(url, null) {}
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Task.Run(async () => {
				try
				{
					HttpResponseMessage res = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
					string body = await res.Content.ReadAsStringAsync();
					if (res.IsSuccessStatusCode) text = body;
					else { error = (int)res.StatusCode + " " + res.ReasonPhrase; text = body; }
				}
				catch (Exception e) { error = e.Message; text = string.Empty; }
			});
		}
		public void Dispose() {}
	}
}
