using System.Windows;
using UNI.AppCommon5;

namespace UtilityUI.Common
{
    /// <summary>
    /// UserControl_Common에 개체 초기화 및 개체 제거 이벤트
    /// </summary>
    public interface IWpfUserControlAction
    {
        /// <summary>
        /// 개체 인스턴스 초기화하는 이벤트 동작
        /// </summary>
        void Init();

        /// <summary>
        /// 개체 인스턴스 제거하는 이벤트 동작
        /// </summary>
        void Exit();
    }

}
