/*
 * Turns a ray into pixel coordinates on the main texture of a surface hit around the ray's origin.
 * GetTextureCoord raycasts and then calls GetPointRadialUV. That method moves the hit point into
 * this object's local space, rotates it about y, and converts the direction into
 * longitude/latitude texture coordinates through ToRadialCoords; the result is scaled to texture
 * pixels. A separate cube-map path, GetPointCubeUV, projects a point with the main camera, picks a
 * face layout from the texture's aspect ratio, and passes the packed parameters to ToCubeCoords.
 */
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class VR360ClickTextureCoord : MonoBehaviour
    {
        /// <summary>
        /// Multiplies the renderer's local-to-world matrix, the main camera's projection as
        /// adjusted by GL.GetGPUProjectionMatrix for the graphics API, and the world-to-camera
        /// matrix. The product is applied to the point with w set to 1, and Camera.main must exist.
        /// </summary>
        Vector4 MyUnityObjectToClipPos(Vector3 pointInWorld)
        {
            Camera cam = Camera.main;
            Matrix4x4 m = GL.GetGPUProjectionMatrix(cam.projectionMatrix, false);
            Matrix4x4 m1 = cam.worldToCameraMatrix;

            return GetComponent<Renderer>().localToWorldMatrix * m * m1 * new Vector4(pointInWorld.x, pointInWorld.y, pointInWorld.z, 1);
        }
        /// <summary>
        /// Packed inputs for ToCubeCoords. texcoord is the lookup direction. The sign of layout.x
        /// selects a branch, and layout.y and layout.z scale the face offsets. edgeSize holds min
        /// x, min y, max x and max y. Each face layout vector holds two x,y offset pairs.
        /// </summary>
        struct v2o
        {
            public Vector4 vertex;
            public Vector3 texcoord;
            public Vector3 layout;
            public Vector4 edgeSize;
            public Vector4 faceXCoordLayouts;
            public Vector4 faceYCoordLayouts;
            public Vector4 faceZCoordLayouts;
        }
        Vector2 ToCubeCoords(v2o i)
        {
            // face holds, for each axis, the larger of the other two absolute components. isXYZ
            // comes from one combined comparison over all three axes and is either all ones or all
            // zeros.
            Vector3 absDir = new Vector3(Mathf.Abs(i.texcoord.x), Mathf.Abs(i.texcoord.y), Mathf.Abs(i.texcoord.z));
            Vector3 face = new Vector3(Mathf.Max(absDir.y, absDir.z), Mathf.Max(absDir.x, absDir.z), Mathf.Max(absDir.x, absDir.y));
            Vector3 isXYZ = absDir.x > face.x && absDir.y > face.y && absDir.z > face.z ? Vector3.one : Vector3.zero;
            // Unity's Matrix4x4 constructor takes columns, so the product below adds the first
            // three columns weighted by isXYZ.x, isXYZ.y and isXYZ.z.
            Matrix4x4 vecSignMat = new Matrix4x4(new Vector4(i.texcoord.z, i.texcoord.y, i.texcoord.x, 1),
                                                new Vector4(i.texcoord.x, i.texcoord.z, i.texcoord.y, 1),
                                                new Vector4(-i.texcoord.x, -i.texcoord.y, i.texcoord.z, 0),
                                                new Vector4(1, 1, 1, 1));
            Vector3 uv = vecSignMat * isXYZ;
            // x and y are divided by z, and the sign of the kept z then chooses between the
            // branches below.
            uv = new Vector3(uv.x / uv.z, uv.y / uv.z, uv.z);
            bool bFaceXYZ = uv.z > 0;

            bool bCoordIsHorizontal = i.layout.x > 0;

            Vector2 isHXYZ = bFaceXYZ ? new Vector2(uv.y, uv.x) : (bCoordIsHorizontal ? new Vector2(isXYZ.z, 0) : new Vector2(0, isXYZ.z));
            uv.x = uv.x * (isHXYZ.x - 0.5f);
            uv.y = uv.y * (isHXYZ.y - 0.5f);
            Mathf.Clamp(uv.x, i.edgeSize.x, i.edgeSize.z);
            Mathf.Clamp(uv.y, i.edgeSize.y, i.edgeSize.w);
            // The columns are the three face layouts, with the last one repeated, and the fourth
            // weight is zero, so this sums the layouts weighted by isXYZ.
            Vector4 coordLayoutOffset = new Matrix4x4(i.faceXCoordLayouts, i.faceYCoordLayouts, i.faceZCoordLayouts, i.faceZCoordLayouts) * new Vector4(isXYZ.x, isXYZ.y, isXYZ.z, 0);
            // The xy pair of the summed layout is used when uv.z is positive and the zw pair
            // otherwise, each shifted by the face-local uv.
            Vector2 coordLayoutOffsetSelect2 = bFaceXYZ ? new Vector2(coordLayoutOffset.x + uv.x, coordLayoutOffset.y + uv.y) : new Vector2(coordLayoutOffset.z + uv.x, coordLayoutOffset.w + uv.y);
            // The offsets are scaled into texture space by layout.y horizontally and layout.z
            // vertically.
            uv.x = coordLayoutOffsetSelect2.x * i.layout.y;
            uv.y = coordLayoutOffsetSelect2.y * i.layout.z;
            return new Vector2(uv.x, uv.y);
        }
        Vector2 ToRadialCoords(Vector3 coords)
        {
            // Latitude is the angle from +y, from 0 at the top to π at the bottom. For direction
            // (1,0,0) the result is (0.5, 0.5); for (0,1,0) it is (0.5, 1).
            Vector3 normalizedCoords = coords.normalized;
            float latitude = Mathf.Acos(normalizedCoords.y);
            float longitude = Mathf.Atan2(normalizedCoords.z, normalizedCoords.x);
            Vector2 sphereCoords = new Vector2(longitude * 0.5f / Mathf.PI, latitude * 1f / Mathf.PI);
            // Longitude in -π to π gives x in 0 to 1, falling as the angle grows; y is 1 at the
            // top pole and 0 at the bottom.
            return new Vector2(0.5f - sphereCoords.x, 1 - sphereCoords.y);
        }
        Vector2 GetPointCubeUV(Vector3 point)
        {
            v2o cubeMapUV = new v2o();
            // The clip-space x, y and z of the projected point serve as the lookup direction.
            Vector4 pointCSpace = MyUnityObjectToClipPos(point);
            cubeMapUV.texcoord = new Vector3(pointCSpace.x, pointCSpace.y, pointCSpace.z);

            float mainTextureWidth = GetComponent<Renderer>().material.mainTexture.width;
            float mainTextureHeight = GetComponent<Renderer>().material.mainTexture.height;
            float textureAspect = mainTextureWidth / mainTextureHeight;

            // The aspect ratio selects one of four layouts: above 3.6666667, above 1 up to that,
            // above 0.4583333 up to 1, and the rest. For example, 4096×1024 (aspect 4) takes the
            // first, 2048×1536 the second and 1024×2048 (0.5) the third.
            if (textureAspect > 1.0f)
            {
                if (textureAspect > 3.6666667f)
                {
                    cubeMapUV.faceXCoordLayouts = new Vector4(.5f, .5f, 1.5f, .5f);
                    cubeMapUV.faceYCoordLayouts = new Vector4(2.5f, .5f, 3.5f, .5f);
                    cubeMapUV.faceZCoordLayouts = new Vector4(4.5f, .5f, 5.5f, .5f);
                    cubeMapUV.layout = new Vector3(-1, 0.16666667f, 1);
                }
                else
                {
                    cubeMapUV.faceXCoordLayouts = new Vector4(2.5f, 1.5f, .5f, 1.5f);
                    cubeMapUV.faceYCoordLayouts = new Vector4(1.5f, 2.5f, 1.5f, .5f);
                    cubeMapUV.faceZCoordLayouts = new Vector4(1.5f, 1.5f, 3.5f, 1.5f);
                    cubeMapUV.layout = new Vector3(-1, 0.25f, 0.33333334f);
                }
            }
            else if (textureAspect > 0.4583333f)
            {
                cubeMapUV.faceXCoordLayouts = new Vector4(2.5f, 2.5f, .5f, 2.5f);
                cubeMapUV.faceYCoordLayouts = new Vector4(1.5f, 3.5f, 1.5f, 1.5f);
                cubeMapUV.faceZCoordLayouts = new Vector4(1.5f, 2.5f, 1.5f, .5f);
                cubeMapUV.layout = new Vector3(1, 0.33333334f, 0.25f);
            }
            else
            {
                cubeMapUV.faceXCoordLayouts = new Vector4(.5f, 5.5f, .5f, 4.5f);
                cubeMapUV.faceYCoordLayouts = new Vector4(.5f, 3.5f, .5f, 2.5f);
                cubeMapUV.faceZCoordLayouts = new Vector4(.5f, 1.5f, .5f, .5f);
                cubeMapUV.layout = new Vector3(-1, 1, 0.16666667f);
            }
            // By operator precedence this is (1/width)*0.5/layout.y - 0.5. For width 1024 and
            // layout.y 0.25 it is about -0.498; edgeSize keeps these values as minimums and their
            // negatives as maximums.
            float edgePixel = 1 / mainTextureWidth * 0.5f / cubeMapUV.layout.y - 0.5f;
            float edgePixel2 = 1 / mainTextureHeight * 0.5f / cubeMapUV.layout.z - 0.5f;
            cubeMapUV.edgeSize = new Vector4(edgePixel, edgePixel2, -edgePixel, -edgePixel2);
            return ToCubeCoords(cubeMapUV);
        }

        /// <summary>
        /// Rotates about +y by an angle in degrees; 90 degrees turns (1,0,0) into (0,0,-1).
        /// </summary>
        Vector3 RotateAroundYInDegrees(Vector3 vertex, float degrees)
        {
            float phi = degrees * Mathf.PI / 180;
            float sin = Mathf.Sin(phi);
            float cos = Mathf.Cos(phi);
            return new Vector3(cos * vertex.x + sin * vertex.z, vertex.y, -sin * vertex.x + cos * vertex.z);
        }

        Vector2 GetPointRadialUV(Vector4 point, float rotateDegree)
        {
            // With scale 1, tile offset 0 and tile size 1, the steps below leave the coordinates
            // unchanged except that x equal to 1 wraps to 0 through the modulo. The early zero
            // return is reached only for x above 1.
            Vector2 tScale = new Vector2(1.0f, 1.0f);
            Vector4 tTile = new Vector4(0, 0, 1.0f, 1.0f);
            // The xyz of the point is taken into this object's local space, undoing the object's
            // position, rotation and scale.
            Vector3 pointObj = transform.InverseTransformPoint(point);
            Vector3 coord = RotateAroundYInDegrees(pointObj, rotateDegree);
            Vector2 radialCoords = ToRadialCoords(coord);
            if (radialCoords.x > tScale.x) { return new Vector2(0.0f, 0.0f); }
            radialCoords.x = (radialCoords.x * tScale.x) % 1.0f;
            Vector2 uv = radialCoords + new Vector2(tTile.x, tTile.y);
            Vector2 textureScale = new Vector2(tTile.z, tTile.w);
            return (new Vector2(uv.x * textureScale.x, uv.y * textureScale.y));
        }

        /// <summary>
        /// Returns false, with coord at zero, when nothing is hit or the hit object lacks a
        /// renderer, material, main texture or mesh collider. Otherwise coord is in pixels, and y
        /// is 0 where the radial v is 1, the direction along the object's local +y.
        /// </summary>
        public bool GetTextureCoord(Ray ray, float rotateDegree, out Vector2 coord)
        {
            coord = Vector2.zero;
            RaycastHit hit;
            // The cast starts 100 units out along the ray and travels back toward the ray's
            // origin, so it reaches a surface around the origin from outside. Only hits between
            // that start point and the origin count, and the one nearest the start point is
            // returned.
            if (Physics.Raycast(new Ray(ray.GetPoint(100), -ray.direction), out hit, 100))
            {
                Renderer r = hit.transform.GetComponent<Renderer>();
                MeshCollider mc = hit.collider as MeshCollider;
                if (r == null || r.sharedMaterial == null || r.sharedMaterial.mainTexture == null || mc == null)
                    return false;

                Texture2D tex = r.material.mainTexture as Texture2D;
                // rotateDegree turns the lookup about the object's y axis before conversion, which
                // shifts where longitude zero falls.
                coord = GetPointRadialUV(hit.point, rotateDegree);
                coord.x *= tex.width;
                coord.y = (1 - coord.y) * tex.height;
                return true;
            }
            return false;
        }
    }
}
