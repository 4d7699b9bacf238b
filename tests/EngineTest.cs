using UnityEngine;
using Xunit;

// The engine's state is static, so tests run one at a time, each on a clean engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest
{
    protected EngineTest()
    {
        Engine.Reset();
        Time.deltaTime = 0.25f;
    }

    // An object whose fields are set before it wakes, as a loaded scene's are.
    protected static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    // A player tagged Player with a CharacterController, its script and a child main camera.
    protected static PlayerScript Player(Vector3 position)
    {
        var body = new GameObject("Player") { tag = "Player" };
        body.transform.position = position;
        body.AddComponent<CharacterController>();
        var camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.transform.parent = body.transform;
        camera.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        camera.AddComponent<Camera>();
        return body.AddComponent<PlayerScript>();
    }
}
