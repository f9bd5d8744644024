/*
 * Wraps loading status, error text, retry flag and error code in a LoaderAndErrorBean and builds a
 * "game.show_loader_error" command bean for the given room.
 */
using NorneVel;
using NorneVel.Models;
using NorneVel.TableEvents.Enums;
using NorneVel.TableEvents.Model;
using PelleMex.EventService;

namespace PelleMex
{
    public class LoaderAndErrorHandler
    {
        public static CmdBean CreateCmdBeanForLoaderEvent(string roomName, bool loadingStatus, string errorMessage, bool showTryAgain, LoadingErrorCode code)
        {
            var loaderAndErrorBean= new LoaderAndErrorBean(loadingStatus, errorMessage, showTryAgain, code);
            return ServerEventTransformer.CreateCmdBean("game.show_loader_error", roomName,loaderAndErrorBean);
        }
    }
}
