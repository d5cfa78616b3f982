/*
 * Maps a language name and a text key to the string the configurator shows, in Spanish, English,
 * French and Chinese. The catalog is built once as a static nested dictionary. Get looks up the
 * language and then the key, falling back first to the Spanish text and then to the key itself, so
 * an unknown language or key yields text rather than an exception. PairingForm reaches it through
 * its T helper, using the language it was constructed with.
 */
namespace Teclas.Configurator;

/// <summary>
/// The catalog is filled once when the type initializes, and the class only offers reads of it.
/// </summary>
internal static class WindowsTexts
{
    /// <summary>
    /// Outer keys are the languages' own names compared case-insensitively, so "english" finds the
    /// English table; inner keys use the default case-sensitive comparison, so "Save" does not
    /// match "save". In values, an ampersand marks the next letter as the keyboard access key when
    /// the text is put on a WinForms button or check box, e.g. "&amp;Start" shows Start with Alt+S
    /// as its shortcut. Values holding {0} are composite-format strings: PairingForm formats
    /// "expires" with the rounded seconds, so "Expires in {0} seconds" with 13 becomes "Expires in
    /// 13 seconds".
    /// </summary>
    private static readonly IReadOnlyDictionary<string, IReadOnlyDictionary<string, string>> Catalog = new Dictionary<string, IReadOnlyDictionary<string, string>>(StringComparer.OrdinalIgnoreCase)
    {
        ["Español"] = new Dictionary<string, string>
        {
            ["app"] = "Teclas", ["port"] = "Puerto:", ["start"] = "&Iniciar", ["stop"] = "&Detener", ["scripts"] = "Scripts:", ["pair"] = "&Vincular",
            ["chooseFolder"] = "&Seleccionar carpeta", ["authorize"] = "&Autorizar", ["unauthorize"] = "&Desautorizar", ["windowsStart"] = "Iniciar con &Windows", ["serviceStart"] = "Auto a&rrancar servicio",
            ["stopped"] = "Detenido · pulse Iniciar para abrir el servidor", ["running"] = "En ejecución", ["connected"] = "conectado(s)", ["disconnected"] = "Desconectado",
            ["devices"] = "Dispositivos", ["commands"] = "Comandos", ["scriptsTab"] = "Scripts", ["logs"] = "Logs", ["status"] = "Estado", ["name"] = "Nombre",
            ["edit"] = "Editar", ["unlink"] = "Desvincular", ["relink"] = "Revincular", ["active"] = "Activo", ["category"] = "Categoría", ["show"] = "Mostrar", ["exit"] = "Salir",
            ["pairTitle"] = "Vincular teléfono", ["pairInstruction"] = "Escanee este QR desde Teclas en Android", ["pairNotice"] = "Solo funciona en su red local y caduca al terminar el tiempo.", ["expires"] = "Caduca en {0} segundos",
            ["save"] = "Guardar", ["editDevice"] = "Editar dispositivo", ["deviceName"] = "Nombre del dispositivo:", ["unlinkQuestion"] = "¿Desvincular “{0}”?", ["folderDescription"] = "Seleccione la carpeta administrada de scripts", ["folderMissing"] = "Seleccione una carpeta existente para autorizarla.",
            ["startBeforePair"] = "Inicie el agente antes de vincular un teléfono.", ["startError"] = "No fue posible iniciar el agente. Revise el puerto y los logs.", ["startupDenied"] = "Windows rechazó el cambio de inicio automático.",
            ["trayRunning"] = "Teclas — WSS {0}", ["trayStopped"] = "Teclas — detenido", ["appOpened"] = "Aplicación abierta; el agente permanece detenido.", ["folderAuthorized"] = "Carpeta de scripts autorizada.",
            ["folderUnauthorized"] = "Carpeta de scripts desautorizada.", ["deviceUnlinked"] = "Dispositivo desvinculado.", ["authorized"] = "autorizado", ["unauthorized"] = "desautorizado", ["notificationShown"] = "Se mostró una notificación remota.",
            ["saveError"] = "No se pudo guardar la configuración: {0}", ["trayHint"] = "El agente sigue disponible desde la bandeja.", ["cannotStart"] = "No fue posible iniciar el agente: {0}"
        },
        ["English"] = new Dictionary<string, string>
        {
            ["app"] = "Teclas", ["port"] = "Port:", ["start"] = "&Start", ["stop"] = "S&top", ["scripts"] = "Scripts:", ["pair"] = "&Pair",
            ["chooseFolder"] = "&Select folder", ["authorize"] = "&Authorize", ["unauthorize"] = "&Unauthorize", ["windowsStart"] = "Start with &Windows", ["serviceStart"] = "Auto &start service",
            ["stopped"] = "Stopped · press Start to open the server", ["running"] = "Running", ["connected"] = "connected", ["disconnected"] = "Disconnected",
            ["devices"] = "Devices", ["commands"] = "Commands", ["scriptsTab"] = "Scripts", ["logs"] = "Logs", ["status"] = "Status", ["name"] = "Name",
            ["edit"] = "Edit", ["unlink"] = "Unpair", ["relink"] = "Re-pair", ["active"] = "Active", ["category"] = "Category", ["show"] = "Show", ["exit"] = "Exit",
            ["pairTitle"] = "Pair phone", ["pairInstruction"] = "Scan this QR code from Teclas on Android", ["pairNotice"] = "Works only on your local network and expires when the timer ends.", ["expires"] = "Expires in {0} seconds",
            ["save"] = "Save", ["editDevice"] = "Edit device", ["deviceName"] = "Device name:", ["unlinkQuestion"] = "Unpair “{0}”?", ["folderDescription"] = "Select the managed scripts folder", ["folderMissing"] = "Select an existing folder to authorize it.",
            ["startBeforePair"] = "Start the agent before pairing a phone.", ["startError"] = "The agent could not start. Check the port and logs.", ["startupDenied"] = "Windows rejected the startup change.",
            ["trayRunning"] = "Teclas — WSS {0}", ["trayStopped"] = "Teclas — stopped", ["appOpened"] = "Application opened; the agent remains stopped.", ["folderAuthorized"] = "Scripts folder authorized.",
            ["folderUnauthorized"] = "Scripts folder unauthorized.", ["deviceUnlinked"] = "Device unpaired.", ["authorized"] = "authorized", ["unauthorized"] = "unauthorized", ["notificationShown"] = "A remote notification was shown.",
            ["saveError"] = "The configuration could not be saved: {0}", ["trayHint"] = "The agent remains available from the tray.", ["cannotStart"] = "The agent could not start: {0}"
        },
        ["Français"] = new Dictionary<string, string>
        {
            ["app"] = "Teclas", ["port"] = "Port :", ["start"] = "&Démarrer", ["stop"] = "&Arrêter", ["scripts"] = "Scripts :", ["pair"] = "&Associer",
            ["chooseFolder"] = "&Choisir le dossier", ["authorize"] = "&Autoriser", ["unauthorize"] = "&Désautoriser", ["windowsStart"] = "Démarrer avec &Windows", ["serviceStart"] = "Démarrer le service automatiquement",
            ["stopped"] = "Arrêté · appuyez sur Démarrer pour ouvrir le serveur", ["running"] = "En cours", ["connected"] = "connecté(s)", ["disconnected"] = "Déconnecté",
            ["devices"] = "Appareils", ["commands"] = "Commandes", ["scriptsTab"] = "Scripts", ["logs"] = "Journaux", ["status"] = "État", ["name"] = "Nom",
            ["edit"] = "Modifier", ["unlink"] = "Dissocier", ["relink"] = "Réassocier", ["active"] = "Actif", ["category"] = "Catégorie", ["show"] = "Afficher", ["exit"] = "Quitter",
            ["pairTitle"] = "Associer le téléphone", ["pairInstruction"] = "Scannez ce QR depuis Teclas sur Android", ["pairNotice"] = "Fonctionne uniquement sur votre réseau local et expire à la fin du délai.", ["expires"] = "Expire dans {0} secondes",
            ["save"] = "Enregistrer", ["editDevice"] = "Modifier l’appareil", ["deviceName"] = "Nom de l’appareil :", ["unlinkQuestion"] = "Dissocier « {0} » ?", ["folderDescription"] = "Choisissez le dossier de scripts géré", ["folderMissing"] = "Choisissez un dossier existant pour l’autoriser.",
            ["startBeforePair"] = "Démarrez l’agent avant d’associer un téléphone.", ["startError"] = "Impossible de démarrer l’agent. Vérifiez le port et les journaux.", ["startupDenied"] = "Windows a refusé la modification du démarrage.",
            ["trayRunning"] = "Teclas — WSS {0}", ["trayStopped"] = "Teclas — arrêté", ["appOpened"] = "Application ouverte ; l’agent reste arrêté.", ["folderAuthorized"] = "Dossier de scripts autorisé.",
            ["folderUnauthorized"] = "Dossier de scripts désautorisé.", ["deviceUnlinked"] = "Appareil dissocié.", ["authorized"] = "autorisé", ["unauthorized"] = "désautorisé", ["notificationShown"] = "Une notification distante a été affichée.",
            ["saveError"] = "Impossible d’enregistrer la configuration : {0}", ["trayHint"] = "L’agent reste disponible dans la zone de notification.", ["cannotStart"] = "Impossible de démarrer l’agent : {0}"
        },
        ["中文"] = new Dictionary<string, string>
        {
            ["app"] = "Teclas", ["port"] = "端口：", ["start"] = "&启动", ["stop"] = "&停止", ["scripts"] = "脚本：", ["pair"] = "&配对",
            ["chooseFolder"] = "&选择文件夹", ["authorize"] = "&授权", ["unauthorize"] = "&取消授权", ["windowsStart"] = "随 &Windows 启动", ["serviceStart"] = "自动启动服务",
            ["stopped"] = "已停止 · 点击启动以打开服务器", ["running"] = "运行中", ["connected"] = "已连接", ["disconnected"] = "未连接",
            ["devices"] = "设备", ["commands"] = "命令", ["scriptsTab"] = "脚本", ["logs"] = "日志", ["status"] = "状态", ["name"] = "名称",
            ["edit"] = "编辑", ["unlink"] = "取消配对", ["relink"] = "重新配对", ["active"] = "启用", ["category"] = "类别", ["show"] = "显示", ["exit"] = "退出",
            ["pairTitle"] = "配对手机", ["pairInstruction"] = "在 Android 的 Teclas 中扫描此二维码", ["pairNotice"] = "仅在本地网络中有效，计时结束后失效。", ["expires"] = "将在 {0} 秒后失效",
            ["save"] = "保存", ["editDevice"] = "编辑设备", ["deviceName"] = "设备名称：", ["unlinkQuestion"] = "取消配对“{0}”？", ["folderDescription"] = "选择受管理的脚本文件夹", ["folderMissing"] = "请选择一个现有文件夹进行授权。",
            ["startBeforePair"] = "请先启动代理再配对手机。", ["startError"] = "代理无法启动。请检查端口和日志。", ["startupDenied"] = "Windows 拒绝了启动设置更改。",
            ["trayRunning"] = "Teclas — WSS {0}", ["trayStopped"] = "Teclas — 已停止", ["appOpened"] = "应用已打开；代理保持停止。", ["folderAuthorized"] = "脚本文件夹已授权。",
            ["folderUnauthorized"] = "脚本文件夹已取消授权。", ["deviceUnlinked"] = "设备已取消配对。", ["authorized"] = "已授权", ["unauthorized"] = "未授权", ["notificationShown"] = "已显示远程通知。",
            ["saveError"] = "无法保存配置：{0}", ["trayHint"] = "代理仍可从托盘访问。", ["cannotStart"] = "代理无法启动：{0}"
        }
    };

    /// <summary>
    /// Both lookups must succeed to use the requested table; otherwise Spanish serves as the
    /// default. GetValueOrDefault returns the key itself when Spanish lacks it too, so a missing
    /// entry appears on screen as its raw key instead of failing. The Catalog["Español"] indexer
    /// depends on that entry existing, and the ! only quiets the nullable warning. Traces:
    /// Get("english", "save") returns "Save"; Get("Deutsch", "save") returns "Guardar";
    /// Get("English", "pause") finds the table but not the key, Spanish lacks it as well, and
    /// "pause" comes back. A null language or key throws from the dictionary lookup.
    /// </summary>
    public static string Get(string language, string key) => Catalog.TryGetValue(language, out var texts) && texts.TryGetValue(key, out var text)
        ? text
        : Catalog["Español"].GetValueOrDefault(key, key)!;
}
