/*
 * Hands out one guide handler per guide ID from a lazily created singleton. Handlers add
 * themselves through Register when they are constructed. The creating flag is true only while
 * GetHandler builds a missing handler, so those handlers land in the temporary table. Handlers
 * built by GuideHandlerRegister.InitRegister on the first GetHandler call land in the lasting
 * table. DeRegister drops only temporary entries, and OnLogOut empties both tables so the next
 * GetHandler registers everything again.
 */
using System.Collections.Generic;

namespace Guide
{
    /// <summary>
    /// 引导处理器工厂: 每个引导ID一个处理器。GuideHandlerRegister 登记的处理器一直保留(完成后可Reuse重跑);
    /// 没有登记处理器的引导(如切换场景的引导)按表里的类型临时创建,完成后丢弃。
    /// </summary>
    public class GuideHandlerFactory
    {
        private static GuideHandlerFactory instance;

        public static GuideHandlerFactory Instance()
        {
            if (instance == null)
            {
                instance = new GuideHandlerFactory();
            }
            return instance;
        }

        /// <summary>
        /// Lookups try this table before temporary, so a lasting handler wins over a temporary one
        /// with the same ID.
        /// </summary>
        private Dictionary<uint, GuideHandler> handlers = new Dictionary<uint, GuideHandler>();
        private Dictionary<uint, GuideHandler> temporary = new Dictionary<uint, GuideHandler>();
        private bool registered;
        private bool creating;

        /// <summary>
        /// 处理器构造时调用
        /// </summary>
        public void Register(GuideHandler handler)
        {
            if (creating)
            {
                temporary[handler.GuideID] = handler;
            }
            else
            {
                handlers[handler.GuideID] = handler;
            }
        }

        public void DeRegister(GuideHandler handler)
        {
            GuideHandler h;
            // Removes only when the stored handler is this very instance, so an older handler
            // cannot drop a newer one with the same ID; lasting handlers are never removed here.
            if (temporary.TryGetValue(handler.GuideID, out h) && h == handler)
            {
                temporary.Remove(handler.GuideID);
            }
        }

        /// <summary>
        /// 第一次取处理器时(GuideManager.Init之后)登记全部处理器
        /// </summary>
        public GuideHandler GetHandler(uint guideID, GuideArrowType type)
        {
            if (!registered)
            {
                // Set before the call, so a GetHandler reached during registration does not start
                // registration again; creating is still false here, so everything InitRegister
                // builds goes to handlers.
                registered = true;
                GuideHandlerRegister.InitRegister();
            }

            GuideHandler handler;
            if (handlers.TryGetValue(guideID, out handler) || temporary.TryGetValue(guideID, out handler))
            {
                return handler;
            }

            // The new handler is expected to call Register from its constructor, and creating
            // makes that a temporary entry. Newbie3D arrows get a Guide3DHandler, every other
            // arrow type a Guide2DHandler.
            creating = true;
            if (type == GuideArrowType.Newbie3D)
            {
                handler = new Guide3DHandler(guideID);
            }
            else
            {
                handler = new Guide2DHandler(guideID);
            }
            creating = false;
            return handler;
        }

        /// <summary>
        /// 登出/重新初始化引导时清掉所有处理器,下次取时重新登记
        /// </summary>
        public void OnLogOut()
        {
            handlers.Clear();
            temporary.Clear();
            registered = false;
        }
    }
}
