/*
 * Draws one submesh of a mesh many times per frame with a single indirect instanced call.
 * Per-instance transforms reach the GPU through a buffer the material reads as
 * "_InstancedItemProperties". Each frame, callers run BeginFrame, then DrawItem once per instance,
 * then EndFrame. BeginFrame grows storage when needed and, on changed frames, resets the count so
 * DrawItem refills from slot zero. EndFrame uploads matrices and draw args only on changed frames
 * and otherwise redraws the last upload. ReleaseResources frees both GPU buffers.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;

namespace SunHaven.Rendering
{
    public class SceneLevelInstancer
    {
        //instancing
        private InstancedItem[] InstancedItemArray;

        /// <summary>
        /// Capacity of the matrix array and buffer; it grows to the request plus padding and never
        /// shrinks.
        /// </summary>
        private int matrixSize = 100;
        private const int matrixSizePadding = 20;


        int meshCount = 0;
        bool atLeastOneUnit = false;


        private ComputeBuffer matrixBuffer;
        private ComputeBuffer argsBuffer;
        private int argsOffset = 0;

        /// <summary>
        /// One Matrix4x4 is 16 floats of 4 bytes each, so 16 × 4 = 64 bytes per element.
        /// </summary>
        private const int bytesPerInstancedItem = 64;

        private Material itemMaterial;
        private bool renderEnabled = true;

        //Mesh
        private Mesh itemMesh;
        int submeshIndex;

        //Other
        int layer;
        ShadowCastingMode shadowCastingMode;
        bool receiveShadows;
        Camera renderCamera;

        Bounds bounds;
        MaterialPropertyBlock materialPropertyBlock;
        /// <summary>
        /// Indirect args: index count per instance, instance count, start index, base vertex, start
        /// instance. Index count and start index are the submesh's; the last two stay 0.
        /// </summary>
        uint[] args = new uint[] { 0, 0, 0, 0, 0 };

        /// <summary>
        /// Its layout must match the 64-byte buffer stride and the element type the shader reads.
        /// </summary>
        public struct InstancedItem
        {
            public Matrix4x4 matrix;
        }
        //constructor
        public SceneLevelInstancer(Mesh selectedMesh, Material selectedMaterial, int selectedSubmeshIndex, int selectedLayer, ShadowCastingMode selectedShadowCastingMode, bool selectedReceiveShadows)
        {

            itemMesh = selectedMesh;
            itemMaterial = selectedMaterial;
            submeshIndex = selectedSubmeshIndex;
            layer = selectedLayer;
            shadowCastingMode = selectedShadowCastingMode;
            receiveShadows = selectedReceiveShadows;
            renderCamera = null;

            InitializeInstancedItemArray();
            InitializeArgsBuffer();
            InitializeMatrixBuffer();
            InitializeBounds();

            if (Application.isBatchMode)
            {
                renderEnabled = false;
            }
        }

        void InitializeInstancedItemArray()
        {
            InstancedItemArray = new InstancedItem[matrixSize];
            for (int i = 0; i < matrixSize; i += 1)
            {
                InstancedItemArray[i] = new InstancedItem();
                InstancedItemArray[i].matrix.SetTRS(Vector3.zero, Quaternion.identity, Vector3.one);
            }
        }

        void InitializeArgsBuffer()
        {
            // Five 4-byte uints, matching the args array.
            argsBuffer = new ComputeBuffer(5, 4, ComputeBufferType.IndirectArguments);
            args[0] = itemMesh != null ? itemMesh.GetIndexCount(submeshIndex) : 0;
            // meshCount is 0 here, so nothing is drawn until a changed frame uploads a real count.
            args[1] = (uint)meshCount;
            args[2] = itemMesh != null ? itemMesh.GetIndexStart(submeshIndex) : 0;
            argsBuffer.SetData(args);
        }

        void UpdateArgsBuffer()
        {
            args[0] = itemMesh != null ? itemMesh.GetIndexCount(submeshIndex) : 0;
            args[1] = (uint)meshCount;
            args[2] = itemMesh != null ? itemMesh.GetIndexStart(submeshIndex) : 0;
            argsBuffer.SetData(args);
        }

        void InitializeMatrixBuffer()
        {

            matrixBuffer = new ComputeBuffer(matrixSize, bytesPerInstancedItem);
            matrixBuffer.SetData(InstancedItemArray);

            // The material keeps this buffer, so any newly created buffer has to be bound again.
            itemMaterial.SetBuffer("_InstancedItemProperties", matrixBuffer);
        }

        void UpdateMatrixBuffer()
        {
            matrixBuffer.SetData(InstancedItemArray);
            itemMaterial.SetBuffer("_InstancedItemProperties", matrixBuffer);
        }


        void InitializeBounds()
        {

            float cameraFarPlane = 10000;


            // One large box around the origin serves as culling bounds for the whole batch, so
            // instances within about 10000 units of it are not culled together.
            bounds = new Bounds(Vector3.zero, Vector3.one * (cameraFarPlane + 1f));


        }

        public void BeginFrame(int maxToRender, bool anythingChanged)
        {
            // Smaller requests keep the current capacity.
            if (maxToRender > matrixSize)
            {
                ResizeBuffers(maxToRender);
            }

            // On unchanged frames the count and flag are kept, so EndFrame redraws the previously
            // uploaded instances.
            if (anythingChanged)
            {
                meshCount = 0;
                atLeastOneUnit = false;
            }
        }

        private void ResizeBuffers(int maxToRender)
        {
            // Growing replaces the array with identity matrices; the ones already there are copied
            // over, so an unchanged frame still draws them where they were.
            matrixBuffer.Release();
            // For example, maxToRender 150 gives matrixSize 170.
            matrixSize = maxToRender + matrixSizePadding;

            InstancedItem[] oldInstancedItemArray = InstancedItemArray;
            InitializeInstancedItemArray();
            // The new array is larger, so copying the old length fills its front and leaves
            // identity matrices after it.
            System.Array.Copy(oldInstancedItemArray, InstancedItemArray, oldInstancedItemArray.Length);
            // The args buffer needs no rebuild because it holds counts, not capacity.
            InitializeMatrixBuffer();
        }

        public void DrawItem(Vector3 position, Vector3 scale)
        {
            // The index is not checked against capacity, so calls per frame must stay within the
            // maxToRender passed to BeginFrame.
            InstancedItemArray[meshCount].matrix.SetTRS(position, Quaternion.identity, scale);
            meshCount++;

            atLeastOneUnit = true;
        }

        public void EndFrame(bool anythingChanged)
        {
            // Only a changed BeginFrame clears atLeastOneUnit, so unchanged frames keep drawing;
            // batch mode never draws.
            if (atLeastOneUnit && renderEnabled == true)
            {
                if (anythingChanged == true)
                {
                    // Matrices and args are both uploaded before the draw, so the count matches
                    // the matrices it reads.
                    UpdateMatrixBuffer();
                    UpdateArgsBuffer();
                }

                // An argsOffset of 0 makes the draw read its args from the start of the buffer.
                Graphics.DrawMeshInstancedIndirect(itemMesh, submeshIndex, itemMaterial, bounds, argsBuffer, argsOffset, materialPropertyBlock, shadowCastingMode, receiveShadows, layer);
            }

        }

        public void ReleaseResources()
        {
            if (matrixBuffer != null)
            {
                // Setting the field to null lets this method run again without releasing twice.
                matrixBuffer.Release();
                matrixBuffer = null;
            }

            if (argsBuffer != null)
            {
                argsBuffer.Release();
                argsBuffer = null;
            }
        }
    }
}
