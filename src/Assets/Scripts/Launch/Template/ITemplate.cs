namespace Assets.Scripts.Launch.Template
{
    interface ITemplate<T>
    {
        T GetKey();

        void Init();
    }
}
