// Stand-in for UnityEngine (Unity's rendering): Camera, MeshRenderer, Material and ParticleSystem keep their values, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        internal Material Copy()
        {
            Material m = new Material();
            m.objectName = objectName;
            m.colors = new Dictionary<string, Color>(colors);
            return m;
        }
    }

    public class MeshRenderer : Component
    {
        internal Material sharedMaterial;

        /// <summary>
        /// This returns the stored material itself, or a new blank one if none is set, unlike
        /// Unity, which gives each renderer its own copy of the shared material on first access.
        /// </summary>
        public Material material
        {
            get
            {
                if (sharedMaterial == null)
                    sharedMaterial = new Material();
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }
    }

    public class ParticleSystem : Component
    {
        internal float velocityX;
        internal float velocityY;

        public VelocityOverLifetimeModule velocityOverLifetime
        {
            get { return new VelocityOverLifetimeModule(this); }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct VelocityOverLifetimeModule
        {
            ParticleSystem system;

            internal VelocityOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve x
            {
                get { return new MinMaxCurve(system.velocityX); }
                set { system.velocityX = value.constant; }
            }

            public MinMaxCurve y
            {
                get { return new MinMaxCurve(system.velocityY); }
                set { system.velocityY = value.constant; }
            }
        }
    }
}
