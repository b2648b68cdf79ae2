// Stand-in for Unity's engine (scenes, networking, the Android bridge, navigation and sprite atlases),
// not Unity. Requests really go out over HTTP; the ad bridge answers as the Java side would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
    }

    /// <summary>Scenes are built by the builders the Player registers, at the start of the next frame.</summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        internal static void OnLoaded(Scene s, LoadSceneMode mode) => sceneLoaded?.Invoke(s, mode);
        internal static void OnUnloaded(Scene s) => sceneUnloaded?.Invoke(s);

        public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(name, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            if (!Host.sceneBuilders.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            Host.LoadScene(name, mode, op);
            return op;
        }

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(name, mode);

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            Host.Post(() =>
            {
                if (scene.isLoaded) Host.Unload(scene.data);
                op.done = true;
            });
            return op;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Host.activeScene = scene.data;
            return true;
        }

        public static Scene GetActiveScene() => new Scene(Host.activeScene);
    }
}

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    /// <summary>Done once the reply (or the failure) is in; the frame that asks waits for it.</summary>
    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;

        public override bool isDone
        {
            get
            {
                // Blocks the asking thread until the request ends and then always gives true,
                // unlike Unity, where isDone stays false until the request finishes and reading it
                // never waits.
                task.Wait();
                return true;
            }
        }
    }

    public sealed class UnityWebRequest : IDisposable
    {
        internal static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly string _url;
        readonly string _method;
        readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public long responseCode { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            _url = url;
            _method = method;
        }

        public void SetRequestHeader(string name, string value) => _headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation { task = Send() };

        async Task Send()
        {
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(_method), _url);
                if (uploadHandler != null)
                {
                    request.Content = new ByteArrayContent(uploadHandler.data);
                }
                foreach (var h in _headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (request.Content != null) request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                HttpResponseMessage reply = await client.SendAsync(request).ConfigureAwait(false);
                // A reply with an error status such as 404 only sets responseCode and leaves error
                // null here, whereas Unity also sets error for such replies.
                responseCode = (long)reply.StatusCode;
                string body = await reply.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (downloadHandler != null) downloadHandler.text = body;
            }
            catch (Exception e)
            {
                responseCode = 0;
                error = e.Message;
            }
        }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine
{
    /// <summary>A GET with a short timeout; error is set when it fails (no internet here).</summary>
    public sealed class WWW : CustomYieldInstruction
    {
        readonly System.Threading.CancellationTokenSource _timeout = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(3));
        readonly Task<string> _task;
        public string text { get; private set; }
        public string error { get; private set; }

        public WWW(string url)
        {
            _task = Networking.UnityWebRequest.client.GetStringAsync(url, _timeout.Token);
        }

        public override bool keepWaiting
        {
            get
            {
                try
                {
                    // Blocks until the GET ends or its 3-second timeout fires, then always gives
                    // false, unlike Unity's WWW, which has no such timeout and keeps waiting
                    // without blocking while the download runs.
                    text = _task.GetAwaiter().GetResult();
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                return false;
            }
        }
    }

    /// <summary>
    /// The Java ad bridge com.cloud.sdk.controls.SDKControl. showAd of a "Video" or an "Interstitial"
    /// answers as the Java side does when the ad closes, on the next frame, through ToUnity on the
    /// object named SDKManager; videoAnswer is "VideoClose" (watched) unless a test sets another.
    /// Banners get no answer. No ad is fetched.
    /// </summary>
    public class AndroidJavaClass : IDisposable
    {
        internal static string videoAnswer = "VideoClose";
        readonly string _name;

        public AndroidJavaClass(string className)
        {
            if (className != "com.cloud.sdk.controls.SDKControl") throw new Exception("java.lang.ClassNotFoundException: " + className);
            _name = className;
        }

        public T CallStatic<T>(string method, params object[] args)
        {
            Debug.Log($"{_name}.{method}()");
            // Only logs and returns the default of T, unlike Unity, which calls the Java static
            // method and returns its result.
            return default;
        }

        public void CallStatic(string method, params object[] args)
        {
            Debug.Log($"{_name}.{method}({string.Join(", ", args)})");
            if (method == "showAd" && ((string)args[0] == "Video" || (string)args[0] == "Interstitial"))
            {
                string answer = videoAnswer;
                Host.Post(() => Host.Find("SDKManager")?.SendMessage("ToUnity", answer));
            }
        }

        public void Dispose()
        {
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks straight to destination at speed, facing the way it goes.</summary>
    public sealed class NavMeshAgent : Behaviour, ITick
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        /// <summary>
        /// Always false because no path is computed and the agent walks a straight line, while
        /// Unity reports true while a requested path is still being calculated.
        /// </summary>
        public bool pathPending => false;
        Vector3? _destination;

        public Vector3 destination
        {
            get => _destination ?? transform.position;
            set => _destination = value;
        }

        /// <summary>
        /// Straight-line distance to the destination, where Unity measures along the computed path.
        /// </summary>
        public float remainingDistance => Vector3.Distance(transform.position, destination);

        void ITick.Tick()
        {
            if (!enabled || _destination == null) return;
            Vector3 to = _destination.Value - transform.position;
            if (to.magnitude < 1e-4f) return;
            transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
            transform.position = Vector3.MoveTowards(transform.position, _destination.Value, speed * Time.deltaTime);
        }
    }
}

namespace UnityEngine.U2D
{
    public sealed class SpriteAtlas : Object
    {
        [SerializeField] internal List<Sprite> sprites = new List<Sprite>();

        public int spriteCount => sprites.Count;

        /// <summary>Fills the array with copies named with "(Clone)", as Unity does.</summary>
        public int GetSprites(Sprite[] into)
        {
            for (int i = 0; i < into.Length && i < sprites.Count; i++)
            {
                into[i] = new Sprite { name = sprites[i].name + "(Clone)" };
            }
            return Math.Min(into.Length, sprites.Count);
        }
    }
}
