/*
 * Puts each scene-only script on its own child of an inactive parent and sets its fields as a
 * scene would. The local On helper adds any listed components to the child before the script
 * itself. Once every field is set, the parent is activated, the left mouse button is held and one
 * second of frames runs. The checks then read transforms, material properties, labels and a mesh,
 * each against the value that second should produce.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The scripts that only a scene attaches, each on its own object with the fields that a scene sets.</summary>
public class SceneScriptTests
{
    [Fact]
    public void SceneScriptsTurnScrollMoveAndLabelOverASecondOfFrames()
    {
        TestScene.Start();
        GameObject scene = new GameObject("Scene");
        // Components under an inactive parent do not start, so no script reads its fields until
        // all are set and the parent is activated below.
        scene.SetActive(false);
        T On<T>(params System.Type[] before) where T : Component
        {
            GameObject host = new GameObject(typeof(T).Name);
            host.transform.parent = scene.transform;
            // The listed types go on first, so the Renderer a script needs is already on its host
            // when the script is added.
            foreach (System.Type type in before) host.AddComponent(type);
            return host.AddComponent<T>();
        }

        BasicRotate rotate = On<BasicRotate>();
        rotate.LocalRotateAmt = new Vector3(0f, 90f, 0f);
        AnimateUV uv = On<AnimateUV>(typeof(Renderer));
        uv.TextureName = "_MainTex";
        uv.InitialOffset = new Vector2(0.5f, 0.5f);
        // This one has no Renderer of its own; it drives a separate Renderer child through
        // TargetRenderer.
        AnimateUV remoteUV = On<AnimateUV>();
        remoteUV.TextureName = "_MainTex";
        remoteUV.TargetRenderer = On<Renderer>();
        HoloGlobe globe = On<HoloGlobe>();
        globe.RotationSpeed = 90f;
        globe.ScanlineSpeed = 0.5f;
        ScanLineContentView scanLines = On<ScanLineContentView>();
        scanLines.ScanlineSpeed = 0.5f;
        scanLines.WaveSpeed = 2f;
        JigglePlane plane = On<JigglePlane>();
        plane.Duration = 2f;
        MatRenderQueue queue = On<MatRenderQueue>(typeof(Renderer));
        // The render queue is held in a private field, so the test sets it by reflection.
        typeof(MatRenderQueue).GetField("_renderQueue", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(queue, 3100);
        WaveTextureAnimator wave = On<WaveTextureAnimator>();
        wave.StartVal = 1f;
        wave.EndVal = 3f;
        wave.Duration = 4f;
        wave.AnimCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        CheckMyLanguage language = On<CheckMyLanguage>();
        AnimationTester tester = On<AnimationTester>();

        scene.SetActive(true);
        Engine.PressMouseButton(0);
        Engine.Run(1f);

        // 90 degrees per second about y for one second is a 90-degree turn, whose quaternion y is
        // sin(45°) ≈ 0.7071.
        Assert.Equal(0.7071f, rotate.transform.localRotation.y, 3);
        Vector2 offset = uv.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
        Assert.Equal(0.5f, offset.x, 3);
        Assert.Equal(0.7f, offset.y, 3);
        Assert.Equal(0.2f, remoteUV.TargetRenderer.material.GetTextureOffset("_MainTex").y, 3);
        Assert.Equal(0.7071f, globe.transform.localRotation.y, 3);
        Assert.Equal(0.5f, globe.MatScanlines.GetFloat("_ScanOffset"), 3);
        Assert.Equal(0.5f, scanLines.MatScanlines.GetFloat("_ScanOffset"), 3);
        Assert.Equal(-2f, scanLines.MatScanlines.GetFloat("_WavePos"), 3);
        Assert.InRange(plane.transform.position.z, 49f, 51f);
        Assert.Equal(3100, queue.GetComponent<Renderer>().sharedMaterial.renderQueue);
        // The expected value is computed from Time.time, because set-up frames also advance the
        // clock: StartVal 1 plus 2 times the fraction of the 4-second cycle, so Time.time 1 gives
        // 1 + 2 × 0.25 = 1.5.
        Assert.Equal(1f + 2f * (Time.time / 4f % 1f), wave.TexToSync.drawCall.dynamicMaterial.GetFloat("_WavePos"), 3);
        Assert.Equal("System Language: English", language.MyLabel.text);
        Assert.Equal("App Language: " + GameSettings.LanguageSetting, language.MyLabel2.text);
        Assert.Equal(30000, tester.meshToUpdate.mesh.vertices.Length);
    }
}
