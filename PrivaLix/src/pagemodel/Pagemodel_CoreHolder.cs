/*
 * Lazily builds and caches one shared instance of each page model, so every caller reading a
 * property gets the same object for the rest of the process. On the first read a model is
 * constructed and its constructor setup runs; later reads return the cached object.
 */
namespace PrivaLix.pagemodel {
    class Pagemodel_CoreHolder {
        static Pagemodel_Debug pagemodel_Debug_Instance;
        static Pagemodel_User_Add pagemodel_User_Add_Instance;
        static Pagemodel_User_Login pagemodel_User_Login_Instance;
        static Pagemodel_User_Forgotten_Select pagemodel_User_Forgotten_Select_Instance;
        static Pagemodel_User_Picture_Change pagemodel_User_Picture_Change_Instance;
        /// <summary>
        /// Unlike the other backing fields this one is internal, so code elsewhere in the assembly
        /// can replace it or set it to null, and the next read of the property then builds a fresh
        /// model.
        /// </summary>
        internal static Pagemodel_User_Self_Edit pagemodel_User_Self_Edit_Instance;

        /// <summary>
        /// Each getter assigns the field only when it is null: the first read creates the model and
        /// stores it, and every later read returns that same object.
        /// </summary>
        static public Pagemodel_Debug Pagemodel_Debug_Instance => (pagemodel_Debug_Instance = pagemodel_Debug_Instance ?? new Pagemodel_Debug());
        static public Pagemodel_User_Add Pagemodel_User_Add_Instance => (pagemodel_User_Add_Instance = pagemodel_User_Add_Instance ?? new Pagemodel_User_Add());
        static public Pagemodel_User_Login Pagemodel_User_Login_Instance => (pagemodel_User_Login_Instance = pagemodel_User_Login_Instance ?? new Pagemodel_User_Login());
        static public Pagemodel_User_Forgotten_Select Pagemodel_User_Forgotten_Select_Instance => (pagemodel_User_Forgotten_Select_Instance = pagemodel_User_Forgotten_Select_Instance ?? new Pagemodel_User_Forgotten_Select());
        static public Pagemodel_User_Picture_Change Pagemodel_User_Picture_Change_Instance => (pagemodel_User_Picture_Change_Instance = pagemodel_User_Picture_Change_Instance ?? new Pagemodel_User_Picture_Change());
        static public Pagemodel_User_Self_Edit Pagemodel_User_Self_Edit_Instance => (pagemodel_User_Self_Edit_Instance = pagemodel_User_Self_Edit_Instance ?? new Pagemodel_User_Self_Edit());
    }
}
