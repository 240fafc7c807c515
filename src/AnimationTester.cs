/*
 * Stress-tests mesh updates by rewriting a mesh's vertex positions every frame from a fixed pool
 * of random numbers. A left click turns the test on or off.
 */
using UnityEngine;

public class AnimationTester : MonoBehaviour
{
    /// <summary>
    /// Three samples form one vertex, so the pool gives 30000 vertex positions.
    /// </summary>
    const int kAnimSamples = 90000;

    ushort[] vertexData = new ushort[kAnimSamples];
    Vector3[] vertPos = new Vector3[kAnimSamples / 3];
    Vector3 vertexOffset;

    public MeshFilter meshToUpdate;

    bool _testEnabled = false;

	void Start ()
    {
        for (int i = 0; i < kAnimSamples; i++)
        {
            // The integer Range upper bound is exclusive, so samples run from 0 to 65534.
            vertexData[i] = (ushort)Random.Range(0, 65535);
        }

        vertexOffset.x = Random.Range(-1.0f, 1.0f);
        vertexOffset.y = Random.Range(-1.0f, 1.0f);
        vertexOffset.z = Random.Range(-1.0f, 1.0f);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
            _testEnabled = !_testEnabled;

        if (_testEnabled)
        {
            RunAnimationSample();
        }
    }

    void RunAnimationSample()
    {
        for (int i = 0; i < vertPos.Length; i++)
        {
            // Each vertex i reads samples 3i, 3i+1 and 3i+2, plus the same offset picked in Start.
            Vector3 v = vertPos[i];
            v.x = (float)vertexData[i * 3] + vertexOffset.x;
            v.y = (float)vertexData[i * 3 + 1] + vertexOffset.y;
            v.z = (float)vertexData[i * 3 + 2] + vertexOffset.z;
            vertPos[i] = v;
        }

        // Reading .mesh gives this filter its own mesh instance; the whole array is assigned on
        // every call.
        meshToUpdate.mesh.vertices = vertPos;
    }
}
