/*
 * Persists the import ParamModel as XML in the application's config folder, at a path fixed when
 * the helper is built. Read always returns a model: a fresh default one when the file is missing
 * or cannot be read or deserialized. Save overwrites the whole file.
 */
using System.IO;
using O.Common.GlobalContext;
using O.Common.Public;

namespace O.Menu.Manage.Common
{
    /// <summary>
    /// 读写配置文件夹下的导入参数 xml 文件
    /// </summary>
    public class ParamSetHelper
    {
        private readonly string _filePath;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="xmlName">配置文件夹下的文件名</param>
        public ParamSetHelper(string xmlName)
        {
            // The path is resolved once here, so the global context must already hold an IAppPath.
            _filePath = Path.Combine(GContext.Get<IAppPath>().ConfigPath, xmlName);
        }

        /// <summary>
        /// 读取保存的参数；文件不存在或无法读取时返回新的默认参数
        /// </summary>
        public ParamModel Read()
        {
            if (!File.Exists(_filePath))
            {
                return new ParamModel();
            }
            try
            {
                return FormHelper.XmlDeserializeObject<ParamModel>(File.ReadAllText(_filePath));
            }
            catch
            {
                return new ParamModel();
            }
        }

        /// <summary>
        /// 保存参数，覆盖原文件
        /// </summary>
        public void Save(ParamModel model)
        {
            // Write errors are not caught here and reach the caller.
            File.WriteAllText(_filePath, FormHelper.ObjectSerializeXml<ParamModel>(model));
        }
    }
}
