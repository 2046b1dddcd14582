using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mivolia.VPaint;

namespace Mivolia.VPaint
{
    public static class VPaintUtility
    {
        /// <summary>
        /// Blends source into target in place, one entry per vertex. The loop length comes from
        /// target, so source, and each transparency array that is given, must be at least that
        /// long. A channel with its mask off feeds target's own value in as the source.
        /// </summary>
        public static void MergeColors(Color[] source, float[] sourceTransparency, Color[] target, float[] targetTransparency, VPaintBlendMode blendMode, float opacity, bool maskR, bool maskG, bool maskB, bool maskA)
        {
            Color s, t;
            float o, a;

            // RGB Blending
            for(int i = 0; i < target.Length; i++)
            {
                s.r = maskR ? source[i].r : target[i].r;
                s.g = maskG ? source[i].g : target[i].g;
                s.b = maskB ? source[i].b : target[i].b;
                // Source alpha is fixed at 1 here; transparency is handled in the second pass
                // instead.
                s.a = 1.0f;

                t = target[i];
                o = opacity;

                // A missing array counts as fully opaque. Combined alpha is source times target,
                // e.g. 0.5 and 0.4 give 0.2.
                a = sourceTransparency != null ? sourceTransparency[i] : 1.0f;
                a = targetTransparency != null ? a * targetTransparency[i] : a;

                // Only SOURCE_ALPHA scales opacity by that alpha (0.8 × 0.2 = 0.16). Every other
                // mode uses the raw opacity.
                switch(blendMode)
                {
                    case VPaintBlendMode.SOURCE_ALPHA:
                        o = o * a;
                        break;
                }

                target[i] = Blend.Colors(blendMode, s, t, o);
            }

            // Alpha Blending
            if(maskA && sourceTransparency != null)
            {
                // With no target transparency, blending starts from a fully opaque array and its
                // result goes into target's alpha.
                bool alphaIntoTarget = targetTransparency == null;
                if(alphaIntoTarget)
                {
                    targetTransparency = new float[target.Length];
                    for (int i = 0; i < targetTransparency.Length; i++)
                        targetTransparency[i] = 1.0f;
                }

                // sourceTransparency must be at least as long as targetTransparency.
                for (int i = 0; i < targetTransparency.Length; i++)
                {
                    // The scalars are packed into grey colours so the same blend routine can be
                    // reused; the result is read back from r.
                    s.r = sourceTransparency[i];
                    s.g = sourceTransparency[i];
                    s.b = sourceTransparency[i];
                    s.a = 1.0f;

                    t.r = targetTransparency[i];
                    t.g = targetTransparency[i];
                    t.b = targetTransparency[i];
                    t.a = 1.0f;

                    o = opacity;
                    // Unlike the RGB pass, only the source transparency weights opacity here.
                    if (blendMode == VPaintBlendMode.SOURCE_ALPHA)
                        o = sourceTransparency[i] * o;

                    targetTransparency[i] = Blend.Colors(blendMode, s, t, o).r;
                    if (alphaIntoTarget)
                        target[i].a = targetTransparency[i];
                }
            }

        }

        public static void BlendRadial(VPaintLayer[] layers, VPaintObject[] blendObjects, VPaintObject[] blendTargets, float radius, float intensity = 1f, Bounds? bounds = null)
        {
            // World positions of the blend objects' vertices; distance is measured to the nearest.
            List<Vector3> sources = new List<Vector3>();
            foreach (VPaintObject obj in blendObjects)
                foreach (Vector3 v in obj.mesh.vertices)
                    sources.Add(obj.transform.TransformPoint(v));

            for (int layer = 0; layer < layers.Length; layer++)
            {
                VPaintLayerBlender blender = new VPaintLayerBlender(layers.Where((o, i) => i <= layer).ToList());
                foreach (VPaintObject target in blendTargets)
                {
                    Color[] colorBuffer = blender.GetBlendedColors(target);
                    Vector3[] verts = target.mesh.vertices;
                    for (int i = 0; i < verts.Length; i++)
                    {
                        Vector3 p = target.transform.TransformPoint(verts[i]);
                        if (bounds != null && !bounds.Value.Contains(p))
                            continue;
                        float dist = Mathf.Infinity;
                        foreach (Vector3 v in sources)
                            dist = Mathf.Min(dist, Vector3.Distance(p, v));
                        if (dist > radius)
                            continue;

                        // The action's full effect at the source fades out linearly to the radius.
                        Color c = colorBuffer[i];
                        float alpha = c.a;
                        layers[layer].action.Apply(ref c, ref alpha, VPaintActionType.PROJECTION);
                        c.a = alpha;
                        colorBuffer[i] = Color.Lerp(colorBuffer[i], c, intensity * (radius > 0f ? 1f - dist / radius : 1f));
                    }
                    target.RenderVertexData(colorBuffer);
                }
            }
        }

        /// <summary>
        /// For each layer, rays are cast at each blend object's mesh collider. Each target is then
        /// re-blended from the stack up to that layer and gets the layer action. Objects without a
        /// MeshCollider are skipped.
        /// </summary>
        public static void BlendDirectional(
            VPaintLayer[] layers, VPaintObject[] blendObjects, VPaintObject[] blendTargets,
            Vector3 direction, float distance,
            float intensity = 1, float falloff = 1,
            Vector3? offset = null, Bounds? bounds = null)
        {
            // Emptied at the start of each layer, so a layer applies only its own hits.
            List<RaycastHit> collisionPoints = new List<RaycastHit>();

            // Local Variables
            VPaintObject surfaceObj;     // Surface Object at index

            Color[] colorBuffer;         // Blended colors of the current target
            int index, vertCount;        // Scratch variables for indexing and loop control

            float newAlpha;              // Alpha handed to the layer action for the current vert

            for (int layer = 0; layer < layers.Length; layer++)
            {

                VPaintLayer blendLayer = layers[layer];
                collisionPoints.Clear();

                for (int obj = 0; obj < blendObjects.Length; obj++)
                {

                    surfaceObj = blendObjects[obj]; // Get current blend object

                    MeshCollider meshCollider = surfaceObj.GetComponent<MeshCollider>();
                    RaycastHit hitInfo = new RaycastHit();

                    if (meshCollider == null)
                        continue;

                    // The rays do not depend on the targets, so they are cast once per object.
                    // Samples run from -|distance| up to distance in thirds. For example,
                    // distance 3 gives -3, -2, -1, 0, 1, 2. A distance of zero or below gives
                    // no samples.
                    for (float currRange = -1 * Mathf.Abs(distance); currRange < distance; currRange += distance / 3f)
                    {
                        Vector3 spcOffset;
                        if (offset != null)
                        {
                            // The offset is un-rotated, then pushed through the local-to-world
                            // matrix. Vector3 converts to Vector4 with w 0, so translation is
                            // not added.
                            spcOffset = surfaceObj.transform.localToWorldMatrix * (Quaternion.Inverse(surfaceObj.transform.localToWorldMatrix.rotation) * offset.Value);
                        }
                        else
                        {
                            spcOffset = Vector3.zero;
                        }

                        // Abs makes negative samples mirror positive ones. The samples start from
                        // the object's position.
                        Vector3 spcRange = surfaceObj.transform.localToWorldMatrix.MultiplyPoint3x4(direction.normalized * Mathf.Abs(currRange));
                        Vector3 spcDir = surfaceObj.transform.localToWorldMatrix * direction.normalized * distance;

                        // Casts back against the scaled direction, toward the surface.
                        Ray ray = new Ray(spcRange + spcOffset, -spcDir);

                        if (meshCollider.Raycast(ray, out hitInfo, Mathf.Infinity))
                        {
                            collisionPoints.Add(hitInfo);
                        }

                        // With bounds, a second ray is cast shifted by the offset, if one is given.
                        if (bounds != null && offset != null && meshCollider.Raycast(new Ray(ray.origin + offset.Value, ray.direction.normalized), out hitInfo, Mathf.Infinity))
                        {
                            collisionPoints.Add(hitInfo);
                        }
                    }
                }

                for (int obj = 0; obj < blendObjects.Length; obj++)
                {
                    for (index = 0; index < blendTargets.Length; index++)
                    { // Loop through each object
                        // Rebuilt from layers 0 through the current one, so each pass sees the
                        // stack below and including this layer.
                        VPaintLayerBlender blender = new VPaintLayerBlender(layers.Where((o, i) => i <= layer).ToList());

                        colorBuffer = blender.GetBlendedColors(blendTargets[index]);

                        // colorBuffer must hold at least vertexCount entries.
                        vertCount = blendTargets[index].mesh.vertexCount;
                        Vector3[] verts = blendTargets[index].mesh.vertices;
                        for (int i = 0; i < vertCount; i++)
                        { // For each vert
                            Vector3 vertWorld = blendTargets[index].transform.TransformPoint(verts[i]);

                            // The action runs once per collected hit within falloff of the vertex.
                            foreach (RaycastHit p in collisionPoints)
                            { // For each point
                                if (Vector3.Distance(p.point, vertWorld) <= falloff)
                                {
                                    // Get Cached alpha value
                                    newAlpha = colorBuffer[i].a;
                                    // Apply Action
                                    blendLayer.action.Apply(ref colorBuffer[i], ref newAlpha, VPaintActionType.PROJECTION);

                                    // Alpha is forced back to opaque, and newAlpha is not written
                                    // into the buffer.
                                    colorBuffer[i].a = 1f;

                                }

                            }
                        }

                        blendTargets[index].RenderVertexData(colorBuffer);
                    }
                }
            }
		}
    }
}
