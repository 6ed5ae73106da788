# Stand-in for the settings store of a networked serial/IO device (the one DormeVan
# configures over its TCP command channel). It holds name=value settings, checks written
# values the way DormeVan's tcp_cmd.set_dev_settings checks them, and groups them into the
# replies of the G: reads (all_app, all_opt, all_mb0..6, ...).
import re

UART_NAME = re.compile(r'^((cmb|br|db|sb|dc|fl|tm|ck|pt|ip|u8)_u[12].*|u8_mb_addr)$')
TABLE_NAME = re.compile(r'^(ip|pt)_u([12])m(\d+)$|^u8_u([12])mmid[se](\d+)$')
ALARM_NAME = re.compile(r'^alm_(sen|di|ai|tc)_(\d+)$')
ALARM_FIELDS = {'sen': 7, 'di': 5, 'ai': 6, 'tc': 6}
READ_ONLY = ('txt_fwver', 'txt_apver', 'txt_mn', 'txt_spt_op', 'txt_spt_mqtt', 'txt_spt_ntp',
             'hw_ai', 'hw_do', 'hw_di', 'hw_tc', 'alm_sensor_max', 'alm_di_max', 'alm_ai_max',
             'alm_tc_max', 'uweb', 'uprg', 'u8_mqtt_rm_stat')
TXT_MAX = {'txt_dn': (15, 'Device name: 15 bytes most'),
           'txt_mqtt_rm_local_key': (32, 'Local key: 32 bytes most'),
           'txt_mqtt_rm_local_topic': (32, 'local topic: 32 bytes most'),
           'txt_mqtt_rm_remote_key': (32, 'Remote key: 32 bytes most'),
           'txt_mqtt_rm_remote_topic': (32, 'Remote topic: 32 bytes most'),
           'txt_mqtt_rm_mac': (32, 'Remote mac: 32 bytes most'),
           'txt_ntp_srv': (64, 'NTP Server: 64 bytes most'),
           'txt_bmorg': (7, 'iot org: 7 bytes most'),
           'txt_bmtype': (15, 'iot device type: 15 bytes most'),
           'txt_bmtoken': (23, 'iot device token: 23 bytes most')}
CLASS_OP = {'0': '0+1+2+3+4+5', '1': '6+7+8', '2': '9', '3': '6', '4': 'a', '5': 'b'}


def op_class(op):
    """The device class DormeVan derives from txt_spt_op (tcp_cmd.set_txt_settings)."""
    if '0+1+2' in op:
        return 0
    if '6+7+8' in op:
        return 1
    if '9' in op:
        return 2
    if op == '6':
        return 3
    if op == 'a':
        return 4
    if op == 'b':
        return 5
    return 0


def is_digital(s, base):
    ok = '0123456789' + ('abcdefABCDEF' if base == 16 else '')
    return len(s) > 0 and all(c in ok for c in s)


def check_ip(s):
    parts = s.split('.')
    if len(parts) != 4:
        return False
    for p in parts:
        if not re.match(r'^\s*[+-]?[0-9]+\s*$', p) or not 0 <= int(p) <= 255:
            return False
    return True


def check(name, value, hw_do):
    """None when DormeVan would accept name=value, else the error text it would give."""
    if name.startswith('txt_'):
        if name in TXT_MAX and len(value) > TXT_MAX[name][0]:
            return TXT_MAX[name][1]
        if name == 'txt_bmvp' and (len(value) < hw_do or not all(c.isdigit() for c in value[:hw_do])):
            return 'Invalid input'
        return None
    if name.startswith(('cmb_', 'db_', 'sb_', 'ck_')):
        return None if is_digital(value, 10) and int(value) <= 32767 else 'Invalid input'
    if name.startswith('ip_'):
        return None if check_ip(value) else 'Invalid IP Address'
    if name.startswith(('br_', 'pt_', 'tm_', 'fl_')):
        return None if is_digital(value, 10) else 'Invalid input'
    if name.startswith(('u8_', 'hw_', 'alm_sensor_max', 'alm_di_max', 'alm_ai_max', 'alm_tc_max')):
        return None if is_digital(value, 10) and int(value) <= 255 else 'Invalid input'
    if name.startswith('dc_'):
        if not is_digital(value, 16):
            return 'Invalid hex code'
        if len(value) not in (2, 4):
            return 'Two hex code most'
        return None if name in ('dc_u1dp', 'dc_u2dp') else 'Invalid input'
    if name.startswith(('ai_', 'tc_')):
        return None if is_digital(value, 10) and int(value) <= 65535 else 'Invalid input'
    m = ALARM_NAME.match(name)
    if m:
        tok = value.split('_')
        if len(tok) != ALARM_FIELDS[m.group(1)]:
            return 'Invalid input'
        # number fields are read back with Convert.ToInt16(x, 16), the DI/AI/TC number (field 1)
        # in decimal; the sensor id and the float values are text
        text_idx = {'sen': (1, 2), 'di': (), 'ai': (2,), 'tc': (2,)}[m.group(1)]
        for i, t in enumerate(tok):
            base = 10 if i == 1 and m.group(1) != 'sen' else 16
            if i not in text_idx and not (is_digital(t, base) and int(t, base) <= 0x7fff):
                return 'Invalid input'
        return None
    return None


def known(name):
    """True for names DormeVan's set_dev_settings routes somewhere (others it ignores)."""
    return name.startswith(('txt_', 'cmb_', 'db_', 'sb_', 'ck_', 'ip_', 'br_', 'pt_', 'tm_', 'fl_',
                            'u8_', 'hw_', 'alm_', 'dc_', 'ai_', 'tc_', 'uweb', 'uprg'))


def group_of(name):
    m = TABLE_NAME.match(name)
    if m:
        return 'all_mb%d' % min(int(m.group(3) or m.group(5)) // 5, 6)
    if ALARM_NAME.match(name):
        return name
    if name.startswith(('ai_', 'tc_')) or name == 'pt_aidelay':
        return 'all_ai' if name.startswith(('ai_', 'pt_')) else 'all_tc'
    if name in ('cmb_mqtt_en', 'ip_mqtt', 'pt_mqtt', 'u8_mqtt_ping', 'tm_mqtt_alive', 'tm_mqtt_rpt'):
        return 'all_mqtt'
    if name.startswith('txt_mqtt_rm_') or name in ('u8_mqtt_rm_stat', 'txt_location'):
        return 'all_mqtt_rm'
    if name.startswith(('txt_bm', 'tm_bm_')) or name == 'cmb_bmtls_en':
        return 'all_bmix'
    if name == 'txt_senid':
        return 'all_alarm'
    if name in ('cmb_ntp_en', 'txt_ntp_srv', 'cmb_ntp_hh', 'cmb_timezone'):
        return 'all_ntp'
    if UART_NAME.match(name) or name.startswith(('cmb_web', 'pt_web', 'tm_web', 'cmb_tcmd', 'pt_cmd', 'tm_tcmd',
                                                 'cmb_tcns', 'pt_tcns', 'tm_tcns', 'pt_db_msg', 'tm_dhcp',
                                                 'cmb_dhcp')):
        return 'all_opt'
    return 'all_app'


def start_values(a):
    """The settings the device starts with (and returns to on save=2), by device class."""
    op = CLASS_OP.get(a.op, a.op)
    cls = op_class(op)
    model = a.model
    ip = a.ip
    gw = '.'.join(ip.split('.')[:3] + ['254'])
    mqtt = a.mqtt if a.mqtt is not None else int(cls in (1, 3))
    ntp = a.ntp if a.ntp is not None else int(cls in (1, 5))
    hw = {'hw_ai': 0, 'hw_do': 0, 'hw_di': 0, 'hw_tc': 0}
    alm = {}
    if cls == 1:
        hw.update(hw_ai=2, hw_do=4, hw_di=4, hw_tc=2)
    elif cls == 3:
        hw.update(hw_do=2, hw_di=2)
    elif cls == 5:
        hw.update(hw_do=2)
        if 'RIO-2017' in model:
            hw.update(hw_ai=4)
            alm = {'alm_ai_max': 4}
        elif 'RIO-2018' in model:
            hw.update(hw_tc=4, hw_di=4)
            alm = {'alm_tc_max': 4, 'alm_di_max': 4}
        else:
            hw.update(hw_di=4)
            alm = {'alm_sensor_max': 3, 'alm_di_max': 4}
    s = {'txt_fwver': a.fw, 'txt_apver': a.fw, 'txt_mn': model, 'txt_dn': a.name, 'txt_spt_op': op,
         'txt_spt_mqtt': mqtt, 'txt_spt_ntp': ntp, 'uweb': a.web, 'uprg': int(cls == 2)}
    s.update(hw)
    s.update(alm)
    s.update({'cmb_ipcfg': 0, 'ip_ip': ip, 'ip_nm': '255.255.255.0', 'ip_gw': gw,
              'ip_dns_pri': gw, 'ip_dns_sec': '0.0.0.0',
              'cmb_web_en': a.web, 'pt_web': 80, 'tm_web_idle': 60, 'tm_web_alv': 0,
              'cmb_tcmd_en': 1, 'pt_cmd': a.cmd_port, 'tm_tcmd_idle': 60, 'tm_tcmd_alv': 0,
              'cmb_tcns_en': 2, 'pt_tcns': a.console_port, 'tm_tcns_idle': 0, 'tm_tcns_alv': 0,
              'pt_db_msg': 1, 'tm_dhcp_ldrn': 30, 'cmb_dhcp_ctu_dsc_en': 1})
    for i in range(3):
        s['ip_ft_ip%d' % i] = '0.0.0.0'
        s['ip_ft_nm%d' % i] = '0.0.0.0'
    if hw['hw_do']:
        s['u8_povp'] = 0
    if cls in (0, 4):
        for u in (1, 2):
            s.update({'cmb_u%dif' % u: 0, 'br_u%d' % u: 115200, 'cmb_u%dpt' % u: 0, 'db_u%d' % u: 8,
                      'sb_u%d' % u: 1, 'cmb_u%dfc' % u: 0, 'tm_u%ddpms' % u: 10,
                      'fl_u%ddp' % u: 512, 'dc_u%ddp' % u: '0d0a', 'ck_u%ddpcfg' % u: 1})
            if cls == 0:
                s.update({'cmb_u%dop' % u: 0 if u == 1 else 2, 'tm_u%didle' % u: 0,
                          'pt_u%dmslp' % u: 502 + u - 1, 'br_u%dm' % u: 1000, 'cmb_u%dmep' % u: 1,
                          'u8_u%dmsids' % u: 1, 'u8_u%dmside' % u: 247, 'u8_u%dmsido' % u: 0,
                          'cmb_u%dmsep' % u: 1, 'pt_u%dlp' % u: 4000 + u, 'ip_u%drip' % u: gw,
                          'pt_u%drp' % u: 4000 + u, 'cmb_u%dtccw' % u: 0, 'tm_u%dalv' % u: 0})
        if cls == 0:
            for j in range(2):
                s.update({'ip_u2m%d' % j: gw, 'pt_u2m%d' % j: 502,
                          'u8_u2mmids%d' % j: 1 + 10 * j, 'u8_u2mmide%d' % j: 10 + 10 * j})
    elif cls == 1:
        s.update({'cmb_u1op': 6, 'pt_u1mslp': 502, 'u8_mb_addr': 1, 'br_u1': 9600, 'cmb_u1pt': 0,
                  'db_u1': 8, 'sb_u1': 1, 'cmb_u1fc': 0})
    elif cls == 3:
        s['pt_u1mslp'] = 502
    if hw['hw_ai']:
        s.update({'ai_en': (1 << hw['hw_ai']) - 1, 'ai_pl': 0, 'pt_aidelay': 80})
        for i in range(hw['hw_ai']):
            s['ai_range_%d' % i] = 8
    if hw['hw_tc']:
        s.update({'tc_en': (1 << hw['hw_tc']) - 1, 'tc_unit': 0})
        for i in range(hw['hw_tc']):
            s['tc_srate_%d' % i] = 12
    if mqtt:
        s.update({'cmb_mqtt_en': 0, 'ip_mqtt': '0.0.0.0', 'pt_mqtt': 1883, 'u8_mqtt_ping': 20,
                  'tm_mqtt_alive': 30, 'tm_mqtt_rpt': 60})
    if cls == 4:
        peer = a.mac.replace(':', '').replace('-', '')[:10] + '%02x' % ((int(a.mac[-2:], 16) + 1) & 0xff)
        s.update({'u8_mqtt_rm_stat': 0, 'txt_mqtt_rm_local_key': 'lkey1', 'txt_mqtt_rm_local_topic': 'rm/local',
                  'txt_mqtt_rm_remote_key': 'rkey1', 'txt_mqtt_rm_remote_topic': 'rm/remote',
                  'txt_mqtt_rm_mac': peer, 'txt_location': 'Lab'})
    if cls == 5:
        s.update({'txt_bmorg': 'org1', 'txt_bmtype': 'rio', 'txt_bmtoken': 'token-0001',
                  'cmb_bmtls_en': 1, 'tm_bm_alive': 30, 'tm_bm_rpt': 20, 'txt_bmvp': '0' * hw['hw_do'],
                  'txt_senid': '0011223344556677_8899aabbccddeeff_'})
        for i in range(alm.get('alm_sensor_max', 0)):
            s['alm_sen_%d' % i] = '1_0011223344556677_25.5_0_1_1_0' if i == 0 else '0_0000000000000000_0_0_0_0_0'
        for i in range(alm.get('alm_di_max', 0)):
            s['alm_di_%d' % i] = '1_1_0_2_1' if i == 0 else '0_0_0_0_0'
        for k in ('ai', 'tc'):
            for i in range(alm.get('alm_%s_max' % k, 0)):
                s['alm_%s_%d' % (k, i)] = '1_1_2.5_1_0_0' if i == 0 else '0_0_0_0_0_0'
    if ntp:
        s.update({'cmb_ntp_en': 0, 'txt_ntp_srv': 'ntp.local', 'cmb_ntp_hh': 0, 'cmb_timezone': 0})
    return {k: str(v) for k, v in s.items()}


def group_reply(s, group):
    """Body of the reply to G:<group>= (without "A:" and CR LF), or None when empty."""
    m = re.match(r'^all_mb([0-6])$', group)
    if m:
        n = int(m.group(1))
        parts = []
        for u in (1, 2):
            for j in range(n * 5, min(n * 5 + 5, 32)):
                if s.get('ip_u%dm%d' % (u, j), ''):
                    for k in ('ip_u%dm%d', 'pt_u%dm%d', 'u8_u%dmmids%d', 'u8_u%dmmide%d'):
                        if s.get(k % (u, j), ''):
                            parts.append('%s=%s' % (k % (u, j), s[k % (u, j)]))
                else:
                    parts.append('ip_u%dm%d=0.0.0.0' % (u, j))
        return '&'.join(parts)
    parts = ['%s=%s' % (k, v) for k, v in s.items() if v != '' and group_of(k) == group]
    return '&'.join(parts) or None
