// Stand-in for Unity's Transform: local and world position, rotation and scale.
namespace UnityEngine
{
    public partial class Transform
    {
        Vector3 _localPosition;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }

        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }

        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parent == null ? _localPosition : parent.TransformPoint(_localPosition); }
            set { _localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? _localRotation : parent.rotation * _localRotation; }
            set { _localRotation = parent == null ? value : Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// The scales are multiplied axis by axis, so a rotated parent with uneven scale gives no
        /// skew here, unlike Unity, which takes lossyScale from the world matrix.
        /// </summary>
        public Vector3 lossyScale { get { return parent == null ? _localScale : Vector3.Scale(parent.lossyScale, _localScale); } }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Attach(parent);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
            _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { _localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

        Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
    }
}
